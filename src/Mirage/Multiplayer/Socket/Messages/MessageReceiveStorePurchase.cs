/*
 * Store purchase reply: updated quest lists and the rewards granted.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveStorePurchase
    {
        public string[][] quests;
        public ReceivedRewardsData rewards;
    }
}
