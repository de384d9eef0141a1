/*
 * Incoming friend challenge: the sender, a token, and the game mode as text.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveChallengeFriend
    {
        public string from;
        public string token;
        public string mode;
    }
}
