/*
 * Match start payload: state, options, game results and turn deadline, plus echo from the base.
 * Read matchState, since the older state field is marked obsolete.
 */
using System;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageReceiveMatchStart : ReceiveMatchMessage
    {
        [Obsolete("This state is deprecated. Please use matchState instead")]
        public OldMatchStateData state;

        public MatchStateData matchState;
        public OptionsData options;
        public GameResultListData gameResults;
        public ulong turnEndsAt;
    }
}
