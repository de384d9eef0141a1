/*
 * Sends a named cheat command for the given match as "cheat" and "matchId" fields. It builds its
 * own body, so it carries no echo id.
 */
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendGameplayCheat : Pelsara.Obbetro.Messages.BaseSocketMessage
    {
        public MessageSendGameplayCheat(string cheat, string matchId)
        {
            var rootObject = new JSONObject();
            rootObject.AddField("cheat", cheat);
            rootObject.AddField("matchId", matchId);

            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 1076; }
        }
    }
}
