/*
 * Turns a SHOP_BUY_CARD purchase reply into a UserDataUpdate that carries only level, resources
 * and cards. The parse always reports success.
 */
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Shop
{
    public class ReceiveCardItemListener : ServerMessageListener<ShopItemData, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get
            {
                return SocketReceiveMessageType.SHOP_BUY_CARD;
            }
        }

        protected override bool ParseMessage(ShopItemData message, out UserDataUpdate userDataUpdate)
        {
            int[] level = message.level;
            var resources = message.resources;
            var cards = message.cards;

            // Trophies and chests are null, the rank reward is 0 and all three flags are false, so
            // only the reply's level, resources and cards feed the update.
            userDataUpdate = MessageDataUtility.ParseRewardsData(null, 0, false, false, false, level, resources, cards, null);

            return true;
        }
    }
}
