/*
 * Buys a shop package; the package id is sent under "packageId".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendShopBuy : BaseSocketMessage
    {
        public MessageSendShopBuy(string packageID)
        {
            var rootObject = new JSONObject();
            rootObject.AddField("packageId", packageID);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 100; }
        }
    }
}
