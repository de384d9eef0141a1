/*
 * Enters matchmaking with the chosen deck and game mode, using the same "deckId" and "mode" fields
 * the friend challenge sends, but with no uid or rank.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendMatchmakingStart : BaseSocketMessage
    {
        public MessageSendMatchmakingStart(string selectedDeckId, string gameMode)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("deckId", selectedDeckId);
            rootObject.AddField("mode", gameMode);
            
            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 50; }
        }
    }
}
