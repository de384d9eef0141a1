using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Turns an incoming friend request into the requester's entry.
    /// </summary>
    public class FriendRequestListener : ServerMessageListener<MessageReceiveFriendRequest, IFriendData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.FRIEND_REQUEST; }
        }

        protected override bool ParseMessage(MessageReceiveFriendRequest message, out IFriendData friend)
        {
            // status is positional: id, name, level, availability, list status. A short array or
            // non-numeric field throws.
            friend = new FriendData()
            {
                UserId = message.status[0],
                Name = message.status[1],
                Level = int.Parse(message.status[2]),
                AvailabilityStatus = (FriendAvaiabilityStatus)int.Parse(message.status[3]),
                ListStatus = (FriendListStatus)int.Parse(message.status[4])
            };
            return true;
        }

        /// <summary>
        /// Private holder, so handlers see only the read side through the interface.
        /// </summary>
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
