/*
 * Recycles the card at the given index in a match, adding "cardIndex" to the echo field and match
 * id.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendRecycleCard : SendMatchMessage
    {
        public MessageSendRecycleCard(string matchId, int cardIndex)
        {
            data.AddField("matchId", matchId);
            data.AddField("cardIndex", cardIndex);
        }

        public override int MessageTypeID
        {
            get { return 84; }
        }
    }
}
