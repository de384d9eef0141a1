/*
 * Converts a receive-cards message, delivered as a bare ReceivedRewardsData, into a
 * UserDataUpdate. All reward fields are forwarded, not only cards, and the parse always reports
 * success.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
	public class ReceiveCardsListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
	{
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.RECEIVE_CARDS;
            }
        }

        protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate userDataUpdate)
        {
            TrophyRewardData trophyData = message.trophies;
            bool firstWin = message.hasFirstWin;
            bool bonusStar = message.hasBonusStar;

            // Uses the same argument layout as the other reward listeners, with the ranked-win
            // argument false.
            userDataUpdate = MessageDataUtility.ParseRewardsData(trophyData, message.rankReward, false, bonusStar, firstWin, message.level, message.resources, message.cards, message.chests);

            return true;
        }
    }
}
