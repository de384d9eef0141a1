/*
 * Converts an ad-reward message, which arrives directly as ReceivedRewardsData, into a
 * UserDataUpdate through MessageDataUtility.ParseRewardsData. The parse always reports success.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer
{
	public class ReceiveAdRewardListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
	{
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.AD_REWARD;
            }
        }

        protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate data)
        {
            TrophyRewardData trophyData = message.trophies;
            bool firstWin = message.hasFirstWin;
            bool bonusStar = message.hasBonusStar;

            // The ranked-win argument is fixed to false. Trophies, rank reward, bonus-star and
            // first-win flags, level, resources, cards and chests are forwarded as received.
            data = Socket.Messages.MessageDataUtility.ParseRewardsData(trophyData, message.rankReward, false, bonusStar, firstWin, message.level, message.resources, message.cards, message.chests);

            return true;
        }
    }
}
