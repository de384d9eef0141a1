using Pelsara.Mirage.Multiplayer.Socket.Messages;
using System;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Listens on the same MATCH_RESULT type as MatchResultListener, but with a time and a string
    /// payload.
    /// </summary>
    public class MatchTimerListener :  ServerMessageListener<MessageReceiveMatchResult,DateTime,string>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.MATCH_RESULT; }
        }
    }
}
