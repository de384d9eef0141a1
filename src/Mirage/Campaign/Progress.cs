namespace Pelsara.Mirage.Campaign
{
    /// <summary>
    /// How far the player is with a campaign stage or group, sent by the server as its number; a
    /// smaller value means less done.
    /// </summary>
    public enum Progress
    {
        Locked = 0,
        Available = 1,
        Completed = 2,
    }
}
