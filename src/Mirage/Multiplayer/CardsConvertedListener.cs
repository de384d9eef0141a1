/*
 * Turns a cards-converted server message into a UserDataUpdate by pulling the fields out of its
 * rewards block and passing them to MessageDataUtility.ParseRewardsData. The parse always reports
 * success.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
	public class CardsConvertedListener : ServerMessageListener<MessageReceiveCardsConverted, UserDataUpdate>
	{
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.CARDS_CONVERTED;
            }
        }

        protected override bool ParseMessage(MessageReceiveCardsConverted message, out UserDataUpdate userDataUpdate)
        {
            TrophyRewardData trophyData = message.rewards.trophies;
            bool firstWin = message.rewards.hasFirstWin;
            bool bonusStar = message.rewards.hasBonusStar;

            // The ranked-win argument is fixed to false here. The quests argument that
            // MatchRewardListener supplies is left out.
            userDataUpdate = MessageDataUtility.ParseRewardsData(trophyData, message.rewards.rankReward, false, bonusStar, firstWin, message.rewards.level, message.rewards.resources, message.rewards.cards, message.rewards.chests);

            return true;
        }
    }
}
