/*
 * Saves changes to an existing deck: the same fields as deck creation, with the deck's id added
 * first so the target deck is named.
 */
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendDeckUpdate : BaseSocketMessage
    {
        public MessageSendDeckUpdate(DeckTemplate deck)
        {
            data = new JSONObject();
            data.AddField("deckId", deck.DeckId);
            data.AddField("name", deck.Name);
            data.AddField("kingdom", (int) deck.Kingdom);
            data.AddList("cards", deck.CardIds);
        }

        public override int MessageTypeID
        {
            get { return 42; }
        }
    }
}
