namespace Pelsara.Mirage.Client.Board
{
    /// <summary>
    /// The board of a match, matched case-insensitively against the server's board config id; the
    /// value plus one is the environment scene's build index.
    /// </summary>
    public enum BoardLayout
    {
        Neutral_4x5,
        Swarm_4x5,
        Preserve_4x5,
        Besiege_4x5,
        Counter_4x5,
        Dragon_4x5,
    }
}
