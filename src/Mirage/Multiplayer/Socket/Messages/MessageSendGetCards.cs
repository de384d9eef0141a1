/*
 * Requests cards with an empty JSON body; only the message type says what is wanted.
 */
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendGetCards : Pelsara.Obbetro.Messages.BaseSocketMessage
    {
        public MessageSendGetCards()
        {
            var rootObject = new JSONObject();

            this.data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 1071; }
        }
    }
}
