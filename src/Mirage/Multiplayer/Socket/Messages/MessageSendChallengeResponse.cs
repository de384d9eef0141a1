/*
 * Answers a received challenge with the challenge token, whether it is accepted, and the deck id
 * to play with, all as top-level JSON fields.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendChallengeResponse : BaseSocketMessage
    {
        public MessageSendChallengeResponse(string token, bool accept, string deckId)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("token", token);
            rootObject.AddField("accept", accept);
            rootObject.AddField("deckId", deckId);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 141; }
        }
    }
}
