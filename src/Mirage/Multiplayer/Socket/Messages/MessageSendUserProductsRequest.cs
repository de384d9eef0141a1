/*
 * Requests the user's products; the empty constructor sets no body.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendUserProductsRequest : BaseSocketMessage
    {
        public MessageSendUserProductsRequest()
        {
        }

        public override int MessageTypeID
        {
            get { return 108; }
        }
    }
}
