/*
 * Sends a friend request to the player with the given uid, as a one-field JSON body.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendFriendRequest : BaseSocketMessage
    {
        public MessageSendFriendRequest(string uid)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("uid", uid);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 133; }
        }
    }
}
