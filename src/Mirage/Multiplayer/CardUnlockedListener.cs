/*
 * Turns a card-unlocked message into one user update built from level data, resource rewards and
 * card rewards. It answers the CARD_UNLOCKED socket type, and parsing always succeeds.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro.Messages;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer
{
    public class CardUnlockedListener : ServerMessageListener<MessageReceiveCardUnlocked, UserDataUpdate>
    {
        protected override SocketReceiveMessageType socketMessageType { get { return SocketReceiveMessageType.CARD_UNLOCKED; } }

        protected override bool ParseMessage(MessageReceiveCardUnlocked message, out UserDataUpdate userDataUpdate)
        {
            userDataUpdate = MessageDataUtility.ParseRewardsData(levelData: message.level, resourceRewardData: message.resources, cardRewardData: message.cards);

            return true;
        }
    }
}
