/*
 * Buys a card offer chosen by its position, sent as the integer "offerIndex".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendShopBuyCard : BaseSocketMessage
    {
        public MessageSendShopBuyCard(int offerIndex)
        {
            var rootObject = new JSONObject();
            rootObject.AddField("offerIndex", offerIndex);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 101; }
        }
    }
}
