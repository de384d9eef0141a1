/*
 * Asks to fuse a card; the template id argument is sent under the key "cardId".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendFuseCard : BaseSocketMessage
    {
        public MessageSendFuseCard(string templateId)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("cardId", templateId);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 70; }
        }
    }
}
