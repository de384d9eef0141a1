/*
 * Asks to reset trophies, sending an empty JSON object as the body.
 */
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendResetTrophies : Pelsara.Obbetro.Messages.BaseSocketMessage
    {
        public MessageSendResetTrophies()
        {
            var rootObject = new JSONObject();

            this.data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 1081; }
        }
    }
}
