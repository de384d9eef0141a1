/*
 * Starts a single-player stage with the chosen deck, sending "deckId" and "stageId".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendSingleplayerStart : BaseSocketMessage
    {
        public MessageSendSingleplayerStart(string selectedDeckId, string stageId)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("deckId", selectedDeckId);
            rootObject.AddField("stageId", stageId);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 55; }
        }
    }
}
