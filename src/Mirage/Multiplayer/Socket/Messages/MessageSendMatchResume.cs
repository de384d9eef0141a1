/*
 * Asks to resume a match by id, on top of the base echo field.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendMatchResume : SendMatchMessage
    {
        public MessageSendMatchResume(string matchId)
        {
            data.AddField("matchId", matchId);
        }

        public override int MessageTypeID
        {
            get { return 85; }
        }
    }
}
