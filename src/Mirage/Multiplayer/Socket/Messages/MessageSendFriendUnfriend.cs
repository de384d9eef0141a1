/*
 * Removes the friend with the given uid; the body holds only that uid.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendFriendUnfriend : BaseSocketMessage
    {
        public MessageSendFriendUnfriend(string uid)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("uid", uid);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 137; }
        }
    }
}
