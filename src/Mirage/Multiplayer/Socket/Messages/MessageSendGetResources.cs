/*
 * Requests an amount of a resource. The amount is always sent; the resource name is sent only when
 * one is given.
 */
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendGetResources : Pelsara.Obbetro.Messages.BaseSocketMessage
    {
        public MessageSendGetResources(string resource, int amount)
        {
            var rootObject = new JSONObject();

            // A null or empty name leaves the field out, so ("", 50) sends only amount 50.
            if (!string.IsNullOrEmpty(resource))
            {
                rootObject.AddField("resource", resource);
            }
            
            rootObject.AddField("amount", amount);
            this.data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 1072; }
        }
    }
}
