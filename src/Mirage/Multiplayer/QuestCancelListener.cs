/*
 * Turns a quest-cancel message into a list of QuestDataUpdate values, one per entry in
 * message.quests. Each raw entry is unpacked with QuestUserData.CreateFromArray, and its progress,
 * id, cancel flag and rewards-granted flag are copied over in message order.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
    public class QuestCancelListener : ServerMessageListener<MessageReceiveQuestCancel, List<QuestDataUpdate>>
    {
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.QUEST_CANCEL;
            }
        }

        protected override bool ParseMessage(MessageReceiveQuestCancel message, out List<QuestDataUpdate> obj)
        {
            // The list is created before the null check, so even a failed parse hands back an
            // empty list rather than null.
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
