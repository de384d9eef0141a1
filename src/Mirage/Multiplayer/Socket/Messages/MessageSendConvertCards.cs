/*
 * Asks to convert cards; the body is an empty JSON object, so the message type alone carries the
 * request.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendConvertCards : BaseSocketMessage
    {
        public MessageSendConvertCards()
        {
            var rootObject = new JSONObject();

            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 72; }
        }
    }
}
