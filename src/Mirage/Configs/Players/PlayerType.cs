namespace Pelsara.Mirage.Configs.Players
{
    /// <summary>
    /// A player seen from this client. Local and Player are other names for LocalPlayer.
    /// </summary>
    public enum PlayerType
    {
        None,
        LocalPlayer,
        RemotePlayer,
        Local = LocalPlayer,
        Player = LocalPlayer,
    }
}
