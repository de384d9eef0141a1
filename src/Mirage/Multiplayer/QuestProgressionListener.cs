/*
 * Extracts the quests array from a match-result message, the same message type MatchRewardListener
 * turns into end-of-match data.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
	public class QuestProgressionListener : ServerMessageListener<MessageReceiveMatchResult, int[]>
	{
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.MATCH_RESULT;
            }
        }

        protected override bool ParseMessage(MessageReceiveMatchResult message, out int[] obj)
        {
            // An empty array is the out value when matchResults is missing. Otherwise
            // matchResults.quests is returned as is.
            obj = new int[0];

            if(message.matchResults == null)
            {
                return false;
            }

            obj = message.matchResults.quests;

            return true;
        }
    }
}
