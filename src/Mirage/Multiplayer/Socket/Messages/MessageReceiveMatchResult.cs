/*
 * End-of-match payload: turn deadline, options, per-game results and overall match results, plus
 * the echo field inherited from ReceiveMatchMessage.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveMatchResult : ReceiveMatchMessage
    {
        public ulong turnEndsAt;
        public OptionsData options;
        public GameResultListData gameResults;
        public MatchResultsData matchResults;
    }
}
