/*
 * Reads the turn deadline and the active player's uid from a match-resume message. The first
 * player with isActive set is chosen, and the Unix timestamp turnEndsAt is converted to a
 * DateTime.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using System;
using System.Linq;

namespace Pelsara.Mirage.Multiplayer
{
    public class MatchResumeTimerListener : ServerMessageListener<MessageReceiveMatchResume, DateTime, string>
    {
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get { return Socket.Messages.SocketReceiveMessageType.MATCH_RESUME; }
        }

        protected override bool ParseMessage(MessageReceiveMatchResume message, out DateTime turnEnd, out string username)
        {
            var player = message.matchState.players.FirstOrDefault(p => p.isActive);

            // With no active player, the out values become DateTime.MaxValue and null, and the
            // parse reports false rather than a partial result.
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
