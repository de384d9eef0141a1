/*
 * Builds the end-of-match data from a match-result message: a UserDataUpdate from the rewards
 * block, one PlayerData per player, and a short outcome text. Before the rewards are parsed,
 * missing trophy data is replaced by a zero-change record built from the user's stored trophy
 * count. The ranked-win flag passed to ParseRewardsData depends on both the message's winner flag
 * and the game type held by GameDataService.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class MatchRewardListener : ServerMessageListener<MessageReceiveMatchResult, MatchEndData>
    {
        /// <summary>
        /// Supplies the stored trophy count used for the placeholder trophy record.
        /// </summary>
        private ServiceReference<UserDataService> userDataService = new ServiceReference<UserDataService>();
        private ServiceReference<Quest.QuestService> questService = new ServiceReference<Quest.QuestService>();
        /// <summary>
        /// Supplies the current game type, which is checked when computing the ranked-win flag.
        /// </summary>
        private ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();

        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.MATCH_RESULT;
            }
        }

        protected override bool ParseMessage(MessageReceiveMatchResult message, out MatchEndData matchEndData)
        {
            // A message without matchResults yields a null MatchEndData and false.
            if (message.matchResults == null)
            {
                matchEndData = null;

                return false;
            }
            
            // If trophies could not be found, put temporary default values.
            if (message.matchResults.rewards.trophies == null)
            {
                // Current and previous both equal the stored count and dif is 0. For example, a
                // stored count of 1200 gives current 1200, previous 1200, dif 0.
                Socket.MessageData.TrophyRewardData trophyData = new Socket.MessageData.TrophyRewardData
                {
                    current = this.userDataService.Reference.UserData.TrophyCount,
                    previous = this.userDataService.Reference.UserData.TrophyCount,
                    dif = 0
                };

                // The placeholder is written back into the message object, so the ParseRewardsData
                // call below reads it the same way as server-sent trophies.
                message.matchResults.rewards.trophies = trophyData;
            }

            // The third argument is true only for a winner in a Ranked game. Unlike the other
            // reward listeners, this call also passes matchResults.quests as a final argument.
            UserDataUpdate userDataUpdate = MessageDataUtility.ParseRewardsData(message.matchResults.rewards.trophies, message.matchResults.rewards.rankReward,
                message.matchResults.winner && gameDataService.Reference.GameType == GameType.Ranked, message.matchResults.rewards.hasBonusStar, message.matchResults.rewards.hasFirstWin, message.matchResults.rewards.level, message.matchResults.rewards.resources, message.matchResults.rewards.cards, message
                    .matchResults.rewards.chests, message.matchResults.quests);
            

            // parse other player information
            var playerData = new System.Collections.Generic.List<PlayerData>();
            // Adds one PlayerData per key of the players dictionary, in its enumeration order,
            // carrying that player's deck, kingdom, rank and trophies.
            foreach (var userId in message.matchResults.players.Keys)
            {
                playerData.Add(new PlayerData(userId, message.matchResults.players[userId].deck, message.matchResults.players[userId].kingdom, message.matchResults.players[userId].rank, message.matchResults.players[userId].trophies));
            }

            // calculate information for end screen
            string text = string.Empty;
            // The text is written from this player's view. With Default, a winner gets "won" and a
            // loser gets "opponent won". With Conceded and Timeout, the opponent is named when
            // this player won: winner plus Conceded gives "opponent conceded". Any other reason
            // leaves the text empty.
            switch (message.matchResults.reason)
            {
                case ReasonType.Default:
                    text += (message.matchResults.winner ? string.Empty : "opponent ") + "won";
                    break;
                case ReasonType.Conceded:
                    text += (message.matchResults.winner ? "opponent " : string.Empty) + "conceded";
                    break;
                case ReasonType.Timeout:
                    text += (message.matchResults.winner ? "opponent " : string.Empty) + "timed out";
                    break;
            }

            matchEndData = new MatchEndData(userDataUpdate, message.matchResults.winner, text, playerData);

            return true;
        }
    }
}
