namespace Pelsara.Mirage.Client.Data
{
    /// <summary>
    /// The mode of the match being set up or played; its lower-case name is the server's game mode.
    /// </summary>
    public enum GameType
    {
        Casual,
        Ranked,
        Campaign,
        Challenge,
        Account,
    }
}
