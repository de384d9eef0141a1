/*
 * Sends a new deck: its name, its kingdom as the integer enum value, and the card id list. Unlike
 * the update message, it includes no deckId.
 */
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendDeckCreate : BaseSocketMessage
    {
        public MessageSendDeckCreate(DeckTemplate deck)
        {
            data = new JSONObject();
            data.AddField("name", deck.Name);
            data.AddField("kingdom", (int) deck.Kingdom);
            data.AddList("cards", deck.CardIds);
        }

        public override int MessageTypeID
        {
            get { return 41; }
        }
    }
}
