using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro.Messages;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Turns an unlocked card reply into one user update built from levels, resources and cards.
    /// </summary>
    public class CardUnlockedListener : ServerMessageListener<MessageReceiveCardUnlocked, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType { get { return SocketReceiveMessageType.CARD_UNLOCKED; } }

        protected override bool ParseMessage(MessageReceiveCardUnlocked message, out UserDataUpdate userDataUpdate)
        {
            userDataUpdate = MessageDataUtility.ParseRewardsData(levels: message.level, resources: message.resources, cards: message.cards);

            return true;
        }
    }
}
