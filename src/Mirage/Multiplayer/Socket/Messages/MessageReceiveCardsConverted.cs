/*
 * Payload carrying the rewards granted after converting cards.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveCardsConverted
    {
        public ReceivedRewardsData rewards;
    }
}
