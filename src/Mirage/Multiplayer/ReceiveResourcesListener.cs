/*
 * Converts a receive-resources message, delivered as ReceivedRewardsData, into a UserDataUpdate.
 * Every reward field is forwarded, not only resources, and the parse always reports success.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class ReceiveResourcesListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
	{
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.RECEIVE_RESOURCES;
            }
        }

        protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate userDataUpdate)
        {
            TrophyRewardData trophyData = message.trophies;
            bool firstWin = message.hasFirstWin;
            bool bonusStar = message.hasBonusStar;

            // The ranked-win argument is fixed to false. The bonus-star and first-win flags are
            // read from the message.
            userDataUpdate = MessageDataUtility.ParseRewardsData(trophyData, message.rankReward, false, bonusStar, firstWin, message.level, message.resources, message.cards, message.chests);

            return true;
        }
    }
}
