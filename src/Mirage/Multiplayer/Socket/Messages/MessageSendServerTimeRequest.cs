/*
 * Asks for the server time and adds no body of its own.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendServerTimeRequest : BaseSocketMessage
    {
        public override int MessageTypeID
        { 
            get { return 20; }
        }
    }
    
    
}
