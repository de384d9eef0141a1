/*
 * Passes the quests array of a quest-get message straight through as an int array.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
	public class QuestGetListener : ServerMessageListener<MessageReceiveQuestGet, int[]>
	{
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.QUEST_GET;
            }
        }

        protected override bool ParseMessage(MessageReceiveQuestGet message, out int[] obj)
        {
            // Set before the check so a failed parse still returns an empty array. On success, the
            // message's own array is handed out, not a copy.
            obj = new int[0];

            if(message.quests == null)
            {
                return false;
            }

            obj = message.quests;

            return true;
        }
    }
}
