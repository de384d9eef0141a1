/*
 * Challenges a friend: the JSON body carries the friend's uid, the chosen deck id as "deckId", the
 * game mode as "mode", and a rank field.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendChallengeFriend : BaseSocketMessage
    {
        public MessageSendChallengeFriend(string uid, string selectedDeckId, string gameMode)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("uid", uid);
            rootObject.AddField("deckId", selectedDeckId);
            rootObject.AddField("mode", gameMode);
            // Always 1 here; no argument controls it.
            rootObject.AddField("rank", 1);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 140; }
        }
    }
}
