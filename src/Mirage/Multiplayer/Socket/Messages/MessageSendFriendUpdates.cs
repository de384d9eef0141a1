/*
 * Turns friend updates on or off; the enabled argument is sent under the key "active".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendFriendUpdates : BaseSocketMessage
    {
        public MessageSendFriendUpdates(bool enabled)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("active", enabled);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 130; }
        }
    }
}
