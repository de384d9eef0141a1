/*
 * Payload for rejoining a match: its id, options, full match state and the current turn deadline.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveMatchResume : ReceiveMatchMessage
    {
        public string matchId;
        public OptionsData options;
        public MatchStateData matchState;
        public ulong turnEndsAt;
    }
}
