/*
 * Marks the given match as won. It builds its own body, so unlike SendMatchMessage subclasses it
 * carries no echo id.
 */
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendWinGame : Pelsara.Obbetro.Messages.BaseSocketMessage
    {
        public MessageSendWinGame(string matchId)
        {
            var rootObject = new JSONObject();

            rootObject.AddField("matchId", matchId);

            data = rootObject;
        }

        public override int MessageTypeID
        {
            get { return 1073; }
        }
    }
}
