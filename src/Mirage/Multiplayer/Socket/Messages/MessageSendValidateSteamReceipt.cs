/*
 * Reports whether a Steam order was authorized, keyed by its order id.
 */
using System;
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendValidateSteamReceipt : BaseSocketMessage
    {
        public MessageSendValidateSteamReceipt(ulong orderId, byte authorized)
        {
            var rootObject = new JSONObject();
            
            rootObject.AddField("orderId", (float)orderId);
            // Any nonzero byte becomes true: 0 sends false, while 1 or 2 send true.
            rootObject.AddField("authorized", Convert.ToBoolean(authorized));
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 104; }
        }
    }
}
