/*
 * Request to withdraw a challenge, identified by its token under "token"; the body is a fresh JSON
 * object assigned to data.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendChallengeCancel : BaseSocketMessage
    {
        public MessageSendChallengeCancel(string token)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("token", token);

            data = rootObject;
        }

        public override int MessageTypeID { get { return 142; } }
    }
}
