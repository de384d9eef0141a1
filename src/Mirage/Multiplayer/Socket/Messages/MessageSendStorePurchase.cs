/*
 * Sends a store receipt. ReceiptData is serialized to a JSON string and parsed back into a
 * JSONObject, so the body's keys follow ReceiptData's serialized fields.
 */
using Pelsara.Framework.External;
using Pelsara.Mirage.IAP;
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendStorePurchase : BaseSocketMessage
    {
        public MessageSendStorePurchase(ReceiptData receipt)
        {
            data = JSONObject.Create(JsonWrapper.ToJson(receipt, false));
        }

        public override int MessageTypeID
        {
            get { return 105; }
        }
    }
}
