/*
 * Requests player info. It has no constructor, so the body is left as the base class sets it.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendPlayerGameInfoRequest : BaseSocketMessage
    {
        public override int MessageTypeID
        {
            get { return 45; }
        }
    }
}
