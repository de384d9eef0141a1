/*
 * Turns a card-fused message into two updates: a card update holding the card's id, experience and
 * level, and a user update built from level data and resource rewards. It answers the CARD_FUSED
 * socket type, and parsing always reports success.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class CardFusedListener : ServerMessageListener<MessageReceiveCardFused, CardDataUpdate, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType { get { return SocketReceiveMessageType.CARD_FUSED; } }

        protected override bool ParseMessage(MessageReceiveCardFused message, out CardDataUpdate cardDataUpdate, out UserDataUpdate userDataUpdate)
        {
            cardDataUpdate = new CardDataUpdate(message.card.cardId, message.card.exp, message.card.level);
            userDataUpdate = MessageDataUtility.ParseRewardsData(levelData: message.level, resourceRewardData: message.resources);
            
            return true;
        }
    }
}
