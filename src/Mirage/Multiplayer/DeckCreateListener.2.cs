using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Turns a deck-created server message into the id of the new deck.
    /// </summary>
    public class DeckCreateListener : ServerMessageListener<MessageReceiveDeckCreate, string>
    {

        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.DECK_CREATED; }
        }

        protected override bool ParseMessage(MessageReceiveDeckCreate message, out string obj)
        {
            // The deck id is passed on as sent, with no check for null or empty.
            obj = message.deckId;
            return true;
        }
    }
}
