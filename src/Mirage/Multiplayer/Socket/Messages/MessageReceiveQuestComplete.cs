/*
 * After a quest completes: the quest list as string arrays and the rewards granted.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveQuestComplete
    {
        public string[][] quests;
        public ReceivedRewardsData rewards;
    }
}
