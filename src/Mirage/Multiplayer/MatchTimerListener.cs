using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using System;
using System.Linq;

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

        /// <summary>
        /// Only a result that starts a turn moves the timer: the deadline is turnEndsAt and the player
        /// is the one of the last top-level TurnStarted, read without building the results.
        /// </summary>
        protected override bool ParseMessage(MessageReceiveMatchResult message, out DateTime turnEnd, out string activePlayerId)
        {
            var turnStarted = message.gameResults == null ? null : message.gameResults.gameResults
                .LastOrDefault(r => r.constructor != null && r.constructor.DeclaringType == typeof(TurnStarted));

            turnEnd = DateTimeExtensions.FromUnixTimestamp(message.turnEndsAt);
            activePlayerId = turnStarted == null ? null : (string)turnStarted.parameterValues[0];
            return turnStarted != null;
        }
    }
}
