/*
 * Builds one QuestDataUpdate per entry of a quest-refresh message and stamps each with the shared
 * quest reset time from message.timers. Entries are unpacked with QuestUserData.CreateFromArray,
 * as in the other quest listeners.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using System;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
    public class QuestRefreshListener : ServerMessageListener<MessageRecieveQuestRefresh, List<QuestDataUpdate>>
    {
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.QUEST_REFRESH;
            }
        }

        protected override bool ParseMessage(MessageRecieveQuestRefresh message, out List<QuestDataUpdate> dataUpdate)
        {
           // The empty list is created first, so the false path still returns a list.
           dataUpdate = new List<QuestDataUpdate>();

            if(message.quests == null)
            {
                return false;
            }

            if(message.quests != null)
            {
                for(int i = 0; i < message.quests.Length; i++)
                {
                    QuestUserData questData = QuestUserData.CreateFromArray(message.quests[i]);
                    dataUpdate.Add(new QuestDataUpdate(questData.progress, questData.questId, questData.canCancel, questData.rewardsGranted));
                    // Index i matches the entry just added, because the list starts empty and
                    // gains exactly one item per iteration. Every entry gets the same
                    // timers.questReset value, converted from Unix time.
                    dataUpdate[i].ResetTime = DateTimeExtensions.FromUnixTimestamp(message.timers.questReset);
                }
            }

            return true;
        }
    }
}
