namespace Pelsara.Mirage.Friends
{
    /// <summary>
    /// Where a user stands on the friend list, sent by the server as its number: a friend, a
    /// request this user sent (Pending) or one sent to this user (Request).
    /// </summary>
    public enum FriendListStatus
    {
        Accepted = 0,
        Pending = 1,
        Request = 2,
    }
}
