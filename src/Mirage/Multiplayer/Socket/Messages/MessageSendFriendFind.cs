/*
 * Looks up a player by uid; the JSON body holds just that uid.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendFriendFind : BaseSocketMessage
    {
        public MessageSendFriendFind(string uid)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("uid", uid);

            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 132; }
        }
    }
}
