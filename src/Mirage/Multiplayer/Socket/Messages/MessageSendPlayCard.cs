/*
 * Plays a card in a match: the card's index and a target index join the base echo field and the
 * match id.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendPlayCard : SendMatchMessage
    {
        public MessageSendPlayCard(string matchId, int cardIndex, int targetIndex)
        {
            data.AddField("matchId", matchId);
            data.AddField("cardIndex", cardIndex);
            data.AddField("targetIndex", targetIndex);
        }

        public override int MessageTypeID
        {
            get { return 83; }
        }
    }
}
