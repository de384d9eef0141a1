/*
 * Asks for a shop's products in a currency; the shop id goes out as "store" and the currency as
 * "currencyCode".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendProductsRequest : BaseSocketMessage
    {
        public MessageSendProductsRequest(string shopId, string currency)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("store", shopId);
            rootObject.AddField("currencyCode", currency);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 109; }
        }
    }
}
