/*
 * Hands a shop-products dictionary, keyed by string, to MessageDataUtility.ParseStorePrices. Its
 * return value and out dictionary become this listener's result unchanged.
 */
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using System.Collections.Generic;

namespace Pelsara.Mirage.Shop
{
    public class ReceiveProductsListener : ServerMessageListener<Dictionary<string, ProductData>, Dictionary<string, ProductData>>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get
            {
                return SocketReceiveMessageType.SHOP_PRODUCTS;
            }
        }

        protected override bool ParseMessage(Dictionary<string, ProductData> message, out Dictionary<string, ProductData> userProducts)
        {
            // Success or failure is decided entirely inside ParseStorePrices.
            return MessageDataUtility.ParseStorePrices(message, out userProducts);
        }
    }
}
