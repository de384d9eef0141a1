/*
 * Payload of a card-fusion reply: level values, the fused card, and resource rewards keyed by
 * string.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveCardFused
    {
        public int[] level;
        public FusedCardData card;
        public Dictionary<string, RewardData> resources = new Dictionary<string, RewardData>();
    }
}
