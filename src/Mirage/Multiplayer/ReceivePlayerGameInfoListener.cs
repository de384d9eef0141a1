/*
 * Collects the rewards gifted to the player from a player-game-info message. Each entry in
 * message.rewards supplies a context string and a ReceivedRewardsData. The rewards data is turned
 * into a UserDataUpdate by MessageDataUtility.ParseRewardsData and paired with its context in a
 * GiftedRewardData, keeping message order. The parse reports success even when there are no gifts.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
    public class ReceivePlayerGameInfoListener : ServerMessageListener<MessageReceivePlayerGameInfo, PlayerGameInfoData>
    {
        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.PLAYER_GAME_INFO;
            }
        }

        protected override bool ParseMessage(MessageReceivePlayerGameInfo message, out PlayerGameInfoData data)
        {
            // Pre-filled with an empty gift list, so the early return below yields an empty
            // PlayerGameInfoData rather than null.
            data = new PlayerGameInfoData(new List<GiftedRewardData>());

            if (message.rewards == null || message.rewards.Length <= 0)
            { 
                // no gifted rewards for this player
                return true;
            }

            List<GiftedRewardData> gifts = new List<GiftedRewardData>();

            // In here we add gifts send to the player, don't put the login reward here.
            for (int i = 0; i < message.rewards.Length; i++)
            {

                ReceivedRewardsData rewardData = message.rewards[i].rewards;
                TrophyRewardData trophiesData = rewardData.trophies;
                bool firstWin = rewardData.hasFirstWin;
                bool bonusStar = rewardData.hasBonusStar;

                // The ranked-win argument is false for gifts, while trophies, rank reward and both
                // flags come from each entry's own rewards data.
                UserDataUpdate userDataUpdate = MessageDataUtility.ParseRewardsData(trophiesData, rewardData.rankReward, false, bonusStar, firstWin, rewardData.level, rewardData.resources,
                    rewardData.cards, rewardData.chests);

                gifts.Add(new GiftedRewardData(message.rewards[i].context, userDataUpdate));
            }

            data = new PlayerGameInfoData(gifts);

            return true;
        }
    }
}
