/*
 * Requests a number of trophies, sent as the single "amount" field.
 */
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendGetTrophies : Pelsara.Obbetro.Messages.BaseSocketMessage
    {
        public MessageSendGetTrophies(int amount)
        {
            JSONObject rootObject = new JSONObject();

            rootObject.AddField("amount", amount);
            
            this.data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 1080; }
        }
    }
}
