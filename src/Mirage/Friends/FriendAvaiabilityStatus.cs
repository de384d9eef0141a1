namespace Pelsara.Mirage.Friends
{
    /// <summary>
    /// Whether a friend can be reached, sent by the server as its number; every value above Offline
    /// is online.
    /// </summary>
    public enum FriendAvaiabilityStatus
    {
        Unknown = 0,
        Offline = 1,
        Available = 2,
    }
}
