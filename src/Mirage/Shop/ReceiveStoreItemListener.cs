/*
 * Parses a STORE_PURCHASE reply into a ReceiveStoreItemData. It pairs the UserDataUpdate built
 * from the reply's rewards block with the reply's products array. The rewards are converted by
 * MessageDataUtility.ParseRewardsData with the ranked-win argument false, and the parse always
 * reports success.
 */
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Shop
{
    /// <summary>
    /// Public-field result of a store purchase, holding the parsed reward update and the products
    /// string array from the reply.
    /// </summary>
    public class ReceiveStoreItemData
    {
        public UserDataUpdate userDataUpdate;
        public string[] products;
    }
    public class ReceiveStoreItemListener : ServerMessageListener<StoreItemData, ReceiveStoreItemData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get
            {
                return SocketReceiveMessageType.STORE_PURCHASE;
            }
        }

        protected override bool ParseMessage(StoreItemData message, out ReceiveStoreItemData data)
        {
            TrophyRewardData trophyData = message.rewards.trophies;
            bool firstWin = message.rewards.hasFirstWin;
            bool bonusStar = message.rewards.hasBonusStar;
            
            data = new ReceiveStoreItemData();

            data.userDataUpdate = MessageDataUtility.ParseRewardsData(trophyData, message.rewards.rankReward, false, bonusStar, firstWin, message.rewards.level, message.rewards.resources,
                message.rewards.cards, message.rewards.chests);

            // The message's array is assigned directly, not copied.
            data.products = message.products;
            return true;
        }
    }
}
