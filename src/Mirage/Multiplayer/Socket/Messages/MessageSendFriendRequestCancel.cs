/*
 * Withdraws a friend request sent earlier, naming the other player by uid; the body has the same
 * shape as the request.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendFriendRequestCancel : BaseSocketMessage
    {
        public MessageSendFriendRequestCancel(string uid)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("uid", uid);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 135; }
        }
    }
}
