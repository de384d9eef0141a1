/*
 * Converts a KONG_LOGIN_REWARD message, received as ReceivedRewardsData, into a UserDataUpdate via
 * MessageDataUtility.ParseRewardsData. The parse always reports success.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class ReceiveKongLoginRewardListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
    {
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.KONG_LOGIN_REWARD;
            }
        }

        protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate data)
        {
            TrophyRewardData trophyData = message.trophies;
            bool firstWin = message.hasFirstWin;
            bool bonusStar = message.hasBonusStar;

            // The ranked-win argument is fixed to false, and every other reward field is passed on
            // unchanged.
            data = MessageDataUtility.ParseRewardsData(trophyData, message.rankReward, false, bonusStar, firstWin, message.level, message.resources, message.cards, message.chests);

            return true;
        }
    }
}
