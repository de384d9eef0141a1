/*
 * Deletes one deck; the JSON body holds only the deck's id under "deckId".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendDeckDelete : BaseSocketMessage
    {
        public MessageSendDeckDelete(string deckId)
        {
            data = new JSONObject();
            data.AddField("deckId", deckId);
        }

        public override int MessageTypeID
        {
            get { return 43; }
        }
    }
}
