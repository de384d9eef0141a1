/*
 * Leaves matchmaking. The constructor adds nothing, so the body is whatever the base class
 * provides.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendMatchmakingCancel : BaseSocketMessage
    {
        public MessageSendMatchmakingCancel()
        {
            // Empty on purpose.
        }

        public override int MessageTypeID
        {
            get { return 51; }
        }
    }
}
