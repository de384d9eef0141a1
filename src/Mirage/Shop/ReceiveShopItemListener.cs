/*
 * Converts a SHOP_BUY reply, delivered as ReceivedRewardsData, into a UserDataUpdate through
 * MessageDataUtility.ParseRewardsData. The parse always reports success.
 */
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Shop
{
    public class ReceiveShopItemListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get
            {
                return SocketReceiveMessageType.SHOP_BUY;
            }
        }

        protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate userDataUpdate)
        {
            TrophyRewardData trophyData = message.trophies;
            bool firstWin = message.hasFirstWin;
            bool bonusStar = message.hasBonusStar;

            // The ranked-win argument is fixed to false. Trophies, rank reward, level, resources,
            // cards and chests come straight from the reply.
            userDataUpdate = MessageDataUtility.ParseRewardsData(trophyData, message.rankReward, false, bonusStar, firstWin, message.level, message.resources, message.cards, message.chests);

            return true;
        }
    }
}
