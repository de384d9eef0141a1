using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Turns a reply to a friend request into the responder's uid, whether they accepted, and their
    /// entry.
    /// </summary>
    public class FriendRequestResponseListener : ServerMessageListener<MessageReceiveFriendRequestResponse, string, bool, IFriendData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.FRIEND_ACCEPT; }
        }
        protected override bool ParseMessage(MessageReceiveFriendRequestResponse message, out string from, out bool accepted, out IFriendData friend)
        {
            from = message.from;
            accepted = message.accepted;
            // status is read only when the request was accepted. A refusal gives a null friend, so
            // handlers must check accepted first.
            friend = accepted ? new FriendData()
            {
                UserId = message.status[0],
                Name = message.status[1],
                Level = int.Parse(message.status[2]),
                AvailabilityStatus = (FriendAvaiabilityStatus)int.Parse(message.status[3]),
                ListStatus = (FriendListStatus)int.Parse(message.status[4])
            } : null;
            return true;
        }

        private class FriendData : IFriendData
        {
            public string UserId { get; set; }
            public string Name { get; set; }
            public int Level { get; set; }
            public FriendAvaiabilityStatus AvailabilityStatus { get; set; }
            public FriendListStatus ListStatus { get; set; }
        }
    }
}
