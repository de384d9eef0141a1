/*
 * Acknowledges a matchmaking-cancel message. The message body is not read, and both the out flag
 * and the return value are always true.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class ReceiveMatchmakingCancelledListener : ServerMessageListener<MessageReceiveMatchmakingCancelled, bool>
	{
		protected override Socket.Messages.SocketReceiveMessageType socketMessageType
		{
			get
			{
				return Socket.Messages.SocketReceiveMessageType.MATCHMAKING_CANCEL;
			}
		}

        protected override bool ParseMessage(MessageReceiveMatchmakingCancelled message, out bool succes)
        {
            succes = true;

            return true;
        }
    }
}
