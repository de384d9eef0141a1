/*
 * Asks to unlock a card; as with fusing, the template id is sent under "cardId".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendUnlockCard : BaseSocketMessage
    {
        public MessageSendUnlockCard(string templateId)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("cardId", templateId);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 71; }
        }
    }
}
