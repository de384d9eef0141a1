/*
 * Reply to a challenge: who answered, and whether it was cancelled.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveChallengeResponse
    {
        public string from;
        public bool cancel;
    }
}
