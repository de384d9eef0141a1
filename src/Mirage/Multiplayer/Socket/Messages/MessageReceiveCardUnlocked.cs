/*
 * Payload of a card-unlock reply: level values plus resource and card rewards, both dictionaries
 * starting empty rather than null.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveCardUnlocked
    {
        public int[] level;
        public Dictionary<string, RewardData> resources = new Dictionary<string, RewardData>();
        public Dictionary<string, RewardData> cards = new Dictionary<string, RewardData>();
    }
}
