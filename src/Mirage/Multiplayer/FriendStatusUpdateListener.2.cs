using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Turns a friend presence change into a uid and an availability.
    /// </summary>
    public class FriendStatusUpdateListener : ServerMessageListener<MessageReceiveFriendStatusUpdate, IFriendUpdateData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.FRIEND_STATUS_UPDATE; }
        }

        protected override bool ParseMessage(MessageReceiveFriendStatusUpdate message, out IFriendUpdateData friendListData)
        {
            // When online is false, the status becomes Offline and any sent status is ignored.
            // Listeners therefore need only check Status.
            friendListData = new FriendUpdateData()
            {
                UserId = message.from,
                Status = message.online ? message.status : FriendAvaiabilityStatus.Offline
            };
            return true;
        }

        private class FriendUpdateData : IFriendUpdateData
        {
            public string UserId { get; set; }
            public FriendAvaiabilityStatus Status { get; set; }
        }
    }
}
