/*
 * Acknowledges a matchmaking-start message. The message body is not read, and both the out flag
 * and the return value are always true.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class ReceiveMatchmakingStartedListener : ServerMessageListener<MessageReceiveMatchmakingStarted, bool>
	{
		protected override Socket.Messages.SocketReceiveMessageType socketMessageType
		{
			get
			{
				return Socket.Messages.SocketReceiveMessageType.MATCHMAKING_START;
			}
		}

        protected override bool ParseMessage(MessageReceiveMatchmakingStarted message, out bool succes)
        {
            succes = true;

            return true;
        }
    }
}
