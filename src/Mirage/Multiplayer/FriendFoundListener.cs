/*
 * Builds an IFriendData from a FRIEND_FOUND message whose status field is a positional string
 * array. Index 0 is the user id, 1 the name, 2 the level, 3 the availability and 4 the list
 * status. ParseMessage returns true whenever it completes.
 */
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class FriendFoundListener : ServerMessageListener<MessageReceiveFriendFound, IFriendData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.FRIEND_FOUND; }
        }

        protected override bool ParseMessage(MessageReceiveFriendFound message, out IFriendData friend)
        {
            // status needs at least five entries and integer text at indexes 2 to 4; a shorter
            // array or non-numeric text makes indexing or int.Parse throw, and the enum casts keep
            // any integer without a range check.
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
