/*
 * Turns a quest-complete message into a list of QuestDataUpdate values, one per entry in
 * message.quests, each unpacked with QuestUserData.CreateFromArray. QuestRewardListener reads the
 * rewards from the same message type, so this listener carries only quest progress and flags.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
    public class QuestCompleteListener : ServerMessageListener<MessageReceiveQuestComplete, List<QuestDataUpdate>>
    {
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.QUEST_COMPLETE;
            }
        }

        protected override bool ParseMessage(MessageReceiveQuestComplete message, out List<QuestDataUpdate> obj)
        {
            // Assigned first so the out list is empty, not null, when quests is missing and false
            // is returned.
            obj = new List<QuestDataUpdate>();
            
            if(message.quests == null)
            {
                return false;
            }

            if(message.quests != null)
            {
                for(int i = 0; i < message.quests.Length; i++)
                {
                    QuestUserData questData = QuestUserData.CreateFromArray(message.quests[i]);
                    obj.Add(new QuestDataUpdate(questData.progress, questData.questId, questData.canCancel, questData.rewardsGranted));
                }
            }

            return true;
        }
    }
}
