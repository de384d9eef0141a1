/*
 * Asks for decks to be granted, with an empty JSON body.
 */
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendGrantDecks : Pelsara.Obbetro.Messages.BaseSocketMessage
    {
        public MessageSendGrantDecks()
        {
            var rootObject = new JSONObject();

            this.data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 1075; }
        }
    }
}
