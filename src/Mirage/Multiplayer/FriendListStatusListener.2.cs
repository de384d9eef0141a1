using System.Collections.Generic;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Turns a friend-updates message into the full friend list.
    /// </summary>
    public class FriendListStatusListener : ServerMessageListener<MessageReceiveFriendUpdates, IFriendListData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.FRIEND_UPDATES; }
        }

        protected override bool ParseMessage(MessageReceiveFriendUpdates message, out IFriendListData friendListData)
        {
            var friendData = new List<IFriendData>();
            // Each row uses the same five-field layout as the single-friend messages. A short row
            // or a non-numeric field throws, so the whole list is dropped. A null friends array
            // also throws.
            for (int i = 0; i < message.friends.Length; i++)
            {
                friendData.Add(new FriendData() {
                    UserId = message.friends[i][0],
                    Name = message.friends[i][1],
                    Level = int.Parse(message.friends[i][2]),
                    AvailabilityStatus = (FriendAvaiabilityStatus)int.Parse(message.friends[i][3]),
                    ListStatus = (FriendListStatus)int.Parse(message.friends[i][4])
                });
            }

            // An empty array gives an empty list, not null.
            friendListData = new FriendListData {friendData = friendData};

            return true;
        }

        private class FriendListData : IFriendListData
        {
            public List<IFriendData> friendData;

            public IList<IFriendData> FriendData
            {
                // A read-only view over the same list, so callers cannot change it.
                get { return friendData.AsReadOnly(); }
            }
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
