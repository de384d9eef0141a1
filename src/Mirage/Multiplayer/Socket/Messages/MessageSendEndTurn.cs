/*
 * Ends the player's turn in the given match; the body is the base echo field plus "matchId".
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendEndTurn : SendMatchMessage
    {
        public MessageSendEndTurn(string matchId)
        {
            data.AddField("matchId", matchId);
        }

        public override int MessageTypeID
        {
            get { return 81; }
        }
    }
}
