/*
 * Answers a friend request from the given uid, with "accept" true to accept and false to decline.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendFriendRequestResponse : BaseSocketMessage
    {
        public MessageSendFriendRequestResponse(string uid, bool accept)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("uid", uid);
            rootObject.AddField("accept", accept);

            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 134; }
        }
    }
}
