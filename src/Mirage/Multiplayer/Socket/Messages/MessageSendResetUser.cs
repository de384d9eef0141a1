/*
 * Asks to reset the user, with an empty JSON object as the body.
 */
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendResetUser : Pelsara.Obbetro.Messages.BaseSocketMessage
    {
        public MessageSendResetUser()
        {
            var rootObject = new JSONObject();

            this.data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 1077; }
        }
    }
}
