/*
 * Forfeits the given match; the body is the base echo field plus "matchId".
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendMatchForfeit : SendMatchMessage
    {
        public MessageSendMatchForfeit(string matchId)
        {
            data.AddField("matchId", matchId);
        }

        public override int MessageTypeID
        {
            get { return 82; }
        }
    }
}
