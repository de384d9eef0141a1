/*
 * Starts a Steam purchase with four string fields: product id, product name, language and
 * currency, copied into the JSON body as given.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendSteamPurchaseRequest : BaseSocketMessage
    {
        public MessageSendSteamPurchaseRequest(string productId, string productName, string language, string currency)
        {
            var rootObject = new JSONObject();
            rootObject.AddField("productId", productId);            
            rootObject.AddField("productName", productName);
            rootObject.AddField("language", language);
            rootObject.AddField("currency", currency);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 103; }
        }
    }
}
