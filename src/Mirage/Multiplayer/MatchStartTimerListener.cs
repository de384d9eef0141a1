/*
 * Reads the first turn's deadline and the active player's uid from a match-start message, the same
 * message type MatchStartListener parses. The first player with isActive set is picked, and
 * turnEndsAt, a Unix timestamp, is converted to a DateTime.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using System;
using System.Linq;

namespace Pelsara.Mirage.Multiplayer
{
    public class MatchStartTimerListener : ServerMessageListener<MessageReceiveMatchStart, DateTime, string>
    {
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get { return Socket.Messages.SocketReceiveMessageType.MATCH_START; }
        }

        protected override bool ParseMessage(MessageReceiveMatchStart message, out DateTime turnEnd, out string username)
        {
            var player = message.matchState.players.FirstOrDefault(p => p.isActive);

            // With no active player, the out values become DateTime.MaxValue and a null username,
            // and the parse returns false.
            if (player == null)
            {
                turnEnd = DateTime.MaxValue;
                username = null;
                return false;
            }

            turnEnd = DateTimeExtensions.FromUnixTimestamp(message.turnEndsAt);
            username = player.uid;
            return true;
        }
    }
}
