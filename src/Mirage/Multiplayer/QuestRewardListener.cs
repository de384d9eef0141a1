/*
 * Reads the rewards granted with a quest-complete message and converts them into a UserDataUpdate.
 * QuestCompleteListener handles the quest list of the same message type.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer
{
	public class QuestRewardListener : ServerMessageListener<MessageReceiveQuestComplete, UserDataUpdate>
	{
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.QUEST_COMPLETE;
            }
        }

        protected override bool ParseMessage(MessageReceiveQuestComplete message, out UserDataUpdate userDataUpdate)
        {
            // Null is the out value when the message carries no rewards, and false is returned.
            userDataUpdate = null;

            if (message.rewards == null)
            {
                return false;
            }
            
            TrophyRewardData trophyData = message.rewards.trophies;
            bool firstWin = message.rewards.hasFirstWin;
            bool bonusStar = message.rewards.hasBonusStar;

            // Rewards are parsed with the ranked-win argument fixed to false.
            userDataUpdate = MessageDataUtility.ParseRewardsData(trophyData, message.rewards.rankReward, false, bonusStar, firstWin, message.rewards.level, message.rewards.resources, 
                message.rewards.cards, message.rewards.chests);

            return true;
        }
    }
}
