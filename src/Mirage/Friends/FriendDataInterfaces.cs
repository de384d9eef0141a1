using System.Collections.Generic;

namespace Pelsara.Mirage.Friends
{
    /// <summary>
    /// One user on the friend list, as the server describes it.
    /// </summary>
    public interface IFriendData
    {
        string UserId { get; }
        string Name { get; }
        int Level { get; }
        FriendAvaiabilityStatus AvailabilityStatus { get; }
        FriendListStatus ListStatus { get; }
    }

    /// <summary>
    /// The whole friend list.
    /// </summary>
    public interface IFriendListData
    {
        IList<IFriendData> FriendData { get; }
    }

    /// <summary>
    /// A friend's changed availability.
    /// </summary>
    public interface IFriendUpdateData
    {
        string UserId { get; }
        FriendAvaiabilityStatus Status { get; }
    }
}

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// A friend's challenge to a match; the token identifies it in the reply.
    /// </summary>
    public interface IFriendChallengeData
    {
        string Token { get; }
        string FriendUid { get; }
        string Mode { get; }
    }

    /// <summary>
    /// A friend's answer to a challenge this user sent.
    /// </summary>
    public interface IChallengeResponseData
    {
        string FriendUid { get; }
        bool Cancelled { get; }
    }
}
