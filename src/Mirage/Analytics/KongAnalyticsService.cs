/*
 * Reports game telemetry to the Kongregate analytics API: purchases, matchmaking cancellation,
 * match start and end, tutorial steps, economy transactions, ads, loading and navigation. Counters
 * and timestamps that must outlive a single call are kept in DataStorage under AnalyticsDataKey
 * entries, and Initialize registers a callback that reads them back as common properties. Several
 * methods depend on call order. StartMatchmaking stores the time that CancelMatchmaking and ranked
 * GameplayStarts read, and GameplayStarts resets the turn count and stores the start time that
 * GameplayEnds reads. MatchRewardGained splits a match's rewards into one or more
 * economy_transactions events through EconomyTransaction, and the nested DeckStatistics summarises
 * each deck for play_ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Product = UnityEngine.Purchasing.Product;
using Kongregate;
using Promises;
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Campaign;

namespace Pelsara.Mirage.Analytics
{
    /// <summary>
    /// Holds no fields of its own; every value carried between calls goes through the static
    /// DataStorage, so separate instances see the same counters and timestamps.
    /// </summary>
    public class KongAnalyticsService
    {
        public KongAnalyticsService()
        {
        }

        /// <summary>
        /// A lambda is registered rather than a ready-made dictionary, so the counters are read
        /// again on every invocation instead of being frozen at registration time.
        /// </summary>
        public void Initialize()
        {
            KongregateAPI.GetAPI().Analytics.SetCommonPropsCallback(() => GetCommonProperties());
        }

        /// <summary>
        /// Builds the property set attached to events: lifetime currency totals, per-mode played
        /// and won counts, level, tutorial state, trophies, rank and identity. Numeric keys with
        /// nothing stored fall back to 0, and the two string keys fall back to null.
        /// </summary>
        private Dictionary<string, object> GetCommonProperties()
        {
            var campaignService = ServiceLocator.Service<CampaignService>.Instance;
            var hasFinishedTutorial = campaignService.TutorialCampaignFinished();

            Dictionary<string, object> commonProps = new Dictionary<string, object>()
            {
                { "hard_currency_balance", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GemsBalance, 0) },
                { "hard_currency_bought", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GemsBought, 0) },
                { "hard_currency_earned", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GemsEarned, 0) },
                { "hard_currency_spent", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GemsSpent, 0) },
                { "soft_currency_balance", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GoldBalance, 0) },
                { "soft_currency_bought", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GoldBought, 0) },
                { "soft_currency_earned", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GoldEarned, 0) },
                { "soft_currency_spent", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GoldSpent, 0) },
                { "soft_currency_2_balance", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.WildcardBalance, 0) },
                { "soft_currency_2_bought", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.WildcardBought, 0) },
                { "soft_currency_2_earned", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.WildcardEarned, 0) },
                { "soft_currency_2_spent", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.WildcardSpent, 0) },
                { "num_ranked_played", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.RankedPlayed, 0) },
                { "num_ranked_won", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.RankedWon, 0) },
                { "num_casual_played", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.CasualPlayed, 0) },
                { "num_casual_won", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.CasualWon, 0) },
                { "num_campaign_played", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.CampaignPlayed, 0) },
                { "num_campaign_won", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.CampaignWon, 0) },
                { "player_level", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.UserLevel, 0) },
                { "tutorial_completed", hasFinishedTutorial },
                { "leaderboard_score", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.UserTrophies, 0) },
                { "leaderboard_rank", DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.UserRank, 0) },
                { "game_username", DataStorage<AnalyticsDataKey>.GetData<string>(AnalyticsDataKey.Username, null) },
                { "pelsara_id", DataStorage<AnalyticsDataKey>.GetData<string>(AnalyticsDataKey.UserId, null) }
            };

            LogFields(commonProps);

            return commonProps;
        }

        private void LogFields(Dictionary<string, object> fields)
        {
        }

        /// <summary>
        /// Limited is checked first, so a limited hard-currency product reports "Special Offer",
        /// not "Rubies". Every other product that is neither limited nor in HardCurrency reports
        /// "Card Pack".
        /// </summary>
        private string GetProductType(StoreProduct product)
        {
            if (product.Limited)
            {
                return "Special Offer";
            }
            else if (product.Category == ShopCategory.HardCurrency)
            {
                return "Rubies";
            }

            return "Card Pack";
        }

        /// <summary>
        /// Opens a purchase with the store product id and quantity. The FinishPurchase calls in the
        /// purchase-outcome methods below report how it ended.
        /// </summary>
        public void StartPurchase(StoreProduct product, int quantity)
        {
            Dictionary<string, object> productFields = new Dictionary<string, object>()
            {
                { "type", GetProductType(product) },
                { "context_of_offer", product.Category.ToString() }
            };

            LogFields(productFields);

            KongregateAPI.GetAPI().Analytics.StartPurchase(product.ProductId, quantity, productFields);
        }

        /// <summary>
        /// Covers callers without a Unity Product; the overload below then sends a placeholder
        /// receipt text instead of store data.
        /// </summary>
        public void PurchaseSuccessful(StoreProduct product)
        {
            PurchaseSuccessful(product, null);
        }

        /// <summary>
        /// Reports success, forwarding the store's receipt JSON and signature when a Unity Product
        /// is given.
        /// </summary>
        public void PurchaseSuccessful(StoreProduct storeProduct, Product unityProduct)
        {
            Dictionary<string, object> productFields = new Dictionary<string, object>()
            {
                { "type", GetProductType(storeProduct) },
                { "context_of_offer", storeProduct.Category.ToString() }
            };

            if (unityProduct != null)
            {
                // The Unity receipt is a JSON object whose "Payload" entry is itself a JSON
                // string, so it is parsed twice. A receipt without "Payload", or a payload without
                // "json" or "signature", makes the dictionary indexer throw KeyNotFoundException.
                var reciept = Json.Deserialize(unityProduct.receipt) as Dictionary<string, object>;
                // Unpack the receipt
                var payload = Json.Deserialize(reciept["Payload"] as string) as Dictionary<string, object>;

                string json = payload["json"] as string;
                string signature = payload["signature"] as string;
                KongregateAPI.GetAPI().Analytics.FinishPurchase("SUCCESS", json, productFields, signature);
            }
            else
            {
                KongregateAPI.GetAPI().Analytics.FinishPurchase("SUCCESS", "Empty Unity Product Receipt", productFields);
            }
        }

        /// <summary>
        /// The same reason string is sent both as FinishPurchase's second argument and as the
        /// fail_reason field. When the caller omits it, both are empty.
        /// </summary>
        public void PurchaseUnsuccessful(string reason = "")
        {
            Dictionary<string, object> fields = new Dictionary<string, object>
            {
                { "fail_reason", reason }
            };

            LogFields(fields);

            KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", reason, fields);
        }

        public void PurchaseReceiptFailed(StoreProduct product)
        {
            PurchaseReceiptFailed(product, null);
        }

        /// <summary>
        /// Unlike the success path, the fields here hold only the product type, not
        /// context_of_offer, and only the payload's json is forwarded, without a signature.
        /// </summary>
        public void PurchaseReceiptFailed(StoreProduct storeProduct, Product unityProduct)
        {
            Dictionary<string, object> productFields = new Dictionary<string, object>()
            {
                { "type", GetProductType(storeProduct) }
            };

            LogFields(productFields);

            if (unityProduct == null)
            {
                KongregateAPI.GetAPI().Analytics.FinishPurchase("RECEIPT_FAIL", "Empty Unity Product Receipt", productFields);
                return;
            }

            // Same two-stage unpacking as in PurchaseSuccessful, with the same
            // KeyNotFoundException on missing keys.
            var reciept = Json.Deserialize(unityProduct.receipt) as Dictionary<string, object>;
            // Unpack the receipt
            var payload = Json.Deserialize(reciept["Payload"] as string) as Dictionary<string, object>;

            string json = payload["json"] as string;
            KongregateAPI.GetAPI().Analytics.FinishPurchase("RECEIPT_FAIL", json, productFields);
        }

        /// <summary>
        /// Local wall-clock time is stored; CancelMatchmaking and the Ranked branch of
        /// GameplayStarts subtract it from DateTime.Now.
        /// </summary>
        public void StartMatchmaking()
        {
            DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.TimeMatchmakingStarted, DateTime.Now);
        }

        public void CancelMatchmaking()
        {
            var gameDataService = ServiceLocator.Service<GameDataService>.Instance;
            // Here every non-campaign mode counts as PvP. GameplayStarts and GameplayEnds instead
            // check whether a ranked opponent is a CPU.
            bool pvp = (gameDataService.GameType != GameType.Campaign);

            var gameType = gameDataService.GameType.ToString();
            // The cast truncates toward zero. For example, a start at 12:00:00 and a cancel at
            // 12:00:45.9 report 45.
            var matchmakingTimeInSeconds = (int)(DateTime.Now - DataStorage<AnalyticsDataKey>.GetData<DateTime>(AnalyticsDataKey.TimeMatchmakingStarted)).TotalSeconds;
            var eventFields = new Dictionary<string, object>()
            {
                { "mode", gameType },
                { "is_pvp", pvp },
                { "matchmaking_time_seconds", matchmakingTimeInSeconds }
            };

            LogFields(eventFields);

            KongregateAPI.GetAPI().Analytics.AddEvent("matchmaking_cancelled", eventFields);
        }

        /// <summary>
        /// Must run before GameplayEnds for the same match, because it resets GameTurns and records
        /// TimeMatchStarted, and GameplayEnds reads both.
        /// </summary>
        public void GameplayStarts(MatchState matchState)
        {
            // No code in this class increments GameTurns after this reset, so num_turns in
            // play_ends shows whatever other code stores under that key.
            DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.GameTurns, 0);
            DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.TimeMatchStarted, DateTime.Now);
            
            var gameDataService = ServiceLocator.Service<GameDataService>.Instance;
            var campaignService = ServiceLocator.Service<CampaignService>.Instance;
            
            var type = AnalyticsDataKey.Invalid;
            switch (gameDataService.GameType)
            {
                case GameType.Casual:
                    type = AnalyticsDataKey.CasualPlayed;
                    break;
                case GameType.Ranked:
                    type = AnalyticsDataKey.RankedPlayed;
                    break;
                case GameType.Campaign:
                    type = AnalyticsDataKey.CampaignPlayed;
                    break;
            }
            DataStorage<AnalyticsDataKey>.SetData(type, DataStorage<AnalyticsDataKey>.GetData<int>(type, 0) + 1);
            
            var matchId = matchState.MatchID;
            var opponentId = matchState.RemotePlayer.Id;
            var gameType = gameDataService.GameType.ToString();
            var stage = string.Empty;
            // PvP modes report the board id as the stage, while campaign matches report the
            // selected stage id. Matches in the first campaign group are relabelled as mode
            // "FTUE".
            switch (gameDataService.GameType)
            {
                case GameType.Casual:
                case GameType.Ranked:
                    stage = matchState.GameBoard.BoardId;
                    break;
                case GameType.Campaign:
                    if (campaignService.SelectedGroup == campaignService.Groups[0])
                    {
                        gameType = "FTUE";
                    }
                    
                    stage = campaignService.SelectedStage.Id;
                    break;
            }
            
            // Casual matches match neither case below, so they report is_pvp false and a
            // matchmaking time of 0.
            bool pvp = false;
            
            int matchmakingTimeInSeconds = 0;
            switch (gameDataService.GameType)
            {
                case GameType.Campaign:
                    {
                        matchmakingTimeInSeconds = 0;
                        pvp = false;
                    }
                    break;
                case GameType.Ranked:
                    {
                        matchmakingTimeInSeconds = (int)(DateTime.Now - DataStorage<AnalyticsDataKey>.GetData<DateTime>(AnalyticsDataKey.TimeMatchmakingStarted)).TotalSeconds;
                        // An opponent counts as a CPU when its id is "cpu-" plus the local
                        // player's id. For example, local "abc" against "cpu-abc" gives false, and
                        // against any other id gives true.
                        pvp = opponentId != "cpu-" + matchState.LocalPlayer.Id;
                    }
                    break;
            }
        
            var eventFields = new Dictionary<string, object>
            {
                { "play_id", matchId },
                { "mode", gameType },
                { "stage", stage },
                { "opponent_id", opponentId },
                { "is_pvp", pvp },
                { "matchmaking_time_seconds", matchmakingTimeInSeconds },
                { "opponent_leaderboard_score", matchState.RemotePlayer.Trophies },
                { "opponent_leaderboard_rank", matchState.RemotePlayer.Rank }
            };

            LogFields(eventFields);

            KongregateAPI.GetAPI().Analytics.AddEvent("play_starts", eventFields);
        }

        /// <summary>
        /// Sends play_ends with match length, turn count and stats for both decks, plus trophy and
        /// rank changes for both players, derived from matchEndData and the pre-match matchState.
        /// </summary>
        public void GameplayEnds(MatchEndData matchEndData, MatchState matchState)
        {
            var gameDataService = ServiceLocator.Service<GameDataService>.Instance;
            var campaignService = ServiceLocator.Service<CampaignService>.Instance;
            var deckManager = ServiceLocator.Service<IDeckManager>.Instance;
            var collectionManager = ServiceLocator.Service<ICardCollectionManager>.Instance;
            var rankingService = ServiceLocator.Service<IRankingService>.Instance;
            var userDataService = ServiceLocator.Service<UserDataService>.Instance;

            // The won counter is updated before the player lookup below, so it is incremented even
            // when that lookup fails and no event is sent.
            if (matchEndData.DidWin)
            {
                AnalyticsDataKey type = AnalyticsDataKey.Invalid;

                switch (gameDataService.GameType)
                {
                    case GameType.Casual:
                        type = AnalyticsDataKey.CasualWon;
                        break;
                    case GameType.Ranked:
                        type = AnalyticsDataKey.RankedWon;
                        break;
                    case GameType.Campaign:
                        type = AnalyticsDataKey.CampaignWon;
                        break;
                }
                DataStorage<AnalyticsDataKey>.SetData(type, DataStorage<AnalyticsDataKey>.GetData<int>(type, 0) + 1);
            }
            
            var matchId = matchState.MatchID;
            var playerId = matchState.LocalPlayer.Id;
            var opponentId = matchState.RemotePlayer.Id;
            var gameType = gameDataService.GameType.ToString();
            var stage = string.Empty;
            switch (gameDataService.GameType)
            {
                case GameType.Casual:
                case GameType.Ranked:
                    stage = matchState.GameBoard.BoardId;
                    break;
                case GameType.Campaign:
                    if (campaignService.SelectedGroup == campaignService.Groups[0])
                    {
                        gameType = "FTUE";
                    }
                    
                    stage = campaignService.SelectedStage.Id;
                    break;
            }
            bool pvp = false;

            switch (gameDataService.GameType)
            {
                case GameType.Campaign:
                    {
                        pvp = false;
                    }
                    break;
                case GameType.Ranked:
                    {
                        pvp = opponentId != "cpu-" + matchState.LocalPlayer.Id;
                    }
                    break;
            }

            // Seconds since GameplayStarts stored TimeMatchStarted, truncated by the int cast.
            var lengthInSeconds = (int)(DateTime.Now - DataStorage<AnalyticsDataKey>.GetData<DateTime>(AnalyticsDataKey.TimeMatchStarted)).TotalSeconds;
            var turns = DataStorage<AnalyticsDataKey>.GetData<int>(AnalyticsDataKey.GameTurns);

            // End-of-match data is matched to players by id. If either player is missing, an error
            // is logged and no play_ends event is sent.
            var localPlayer = matchEndData.PlayerData.Find(d => d.PlayerId == playerId);
            var remotePlayer = matchEndData.PlayerData.Find(d => d.PlayerId == opponentId);
            if (localPlayer == null || remotePlayer == null)
            {
                Debug.LogError("Error in doing the Gameplay Ends Analytics call, can't send it! " + matchId + " " + playerId + " " + opponentId);
                return;
            }

            DeckStatistics localPlayerDeckStatistics = new DeckStatistics(localPlayer.Deck, localPlayer.Kingdom);
            DeckStatistics remotePlayerDeckStatistics = new DeckStatistics(remotePlayer.Deck, remotePlayer.Kingdom);

            // Post-match trophies minus pre-match trophies; for example, 130 after and 100 before
            // gives 30.
            var trophyDiff = localPlayer.Trophies - matchState.LocalPlayer.Trophies;
            // localPlayer.Trophies - trophyDiff equals the pre-match trophy count, so this is the
            // rank for the old trophies minus the new rank. With an old rank of 12 and a new rank
            // of 10, the result is 2: positive when the rank number goes down.
            var rankingDiff = rankingService.GetRankForTrophyCount(localPlayer.Trophies - trophyDiff) - localPlayer.Rank;

            // The same two calculations for the opponent, using its end-of-match entry and its
            // pre-match matchState values.
            var remoteTrophyDiff = remotePlayer.Trophies - matchState.RemotePlayer.Trophies;
            var remoteRankingDiff = rankingService.GetRankForTrophyCount(remotePlayer.Trophies - remoteTrophyDiff) - remotePlayer.Rank;

            var eventFields = new Dictionary<string, object>
            {
                { "play_id", matchId },
                { "mode", gameType },
                { "stage", stage },
                { "is_pvp", pvp },
                { "length_seconds", lengthInSeconds },
                { "pause_time_seconds", 0 },
                { "end_type", matchEndData.Reason },
                { "num_turns", turns },
                { "was_starting_player", playerId == matchState.StartingPlayer.Id },
                { "deck_kingdom", (int)localPlayerDeckStatistics.Kingdom },
                { "deck_composition", localPlayerDeckStatistics.DeckComposition },
                { "average_card_level", localPlayerDeckStatistics.AverageCardLevel },
                { "average_mana", localPlayerDeckStatistics.AverageManaCost },
                { "card_level_distribution", localPlayerDeckStatistics.LevelDistribution },
                { "card_rarity_distribution", localPlayerDeckStatistics.RarityDistribution },
                { "leaderboard_score_change", trophyDiff },
                { "leaderboard_rank_change", rankingDiff },
                { "opponent_id", opponentId },
                { "opponent_deck_kingdom", (int)remotePlayerDeckStatistics.Kingdom },
                { "opponent_deck_composition", remotePlayerDeckStatistics.DeckComposition },
                { "opponent_average_card_level", remotePlayerDeckStatistics.AverageCardLevel },
                { "opponent_average_mana", remotePlayerDeckStatistics.AverageManaCost },
                { "opponent_card_level_distribution", remotePlayerDeckStatistics.LevelDistribution },
                { "opponent_card_rarity_distribution", remotePlayerDeckStatistics.RarityDistribution },
                { "opponent_leaderboard_score", matchState.RemotePlayer.Trophies },
                { "opponent_leaderboard_rank", matchState.RemotePlayer.Rank },
                { "opponent_leaderboard_score_change", remoteTrophyDiff },
                { "opponent_leaderboard_rank_change", remoteRankingDiff }
            };

            LogFields(eventFields);

            KongregateAPI.GetAPI().Analytics.AddEvent("play_ends", eventFields);
        }

        public void TutorialStepEnds(string type, string description, int step, bool isFinal)
        {
            var eventFields = new Dictionary<string, object>
            {
                { "tutorial_type", type },
                { "description", description },
                { "step_number", step },
                { "is_final", isFinal }
            };

            LogFields(eventFields);
            
            KongregateAPI.GetAPI().Analytics.AddEvent("tutorial_step_ends", eventFields);
        }

        /// <summary>
        /// Turns the rewards of a finished match into economy_transactions events. Campaign sends
        /// one event; Ranked can send a win reward and a milestone separately; Casual and any other
        /// mode send nothing.
        /// </summary>
        public void MatchRewardGained(UserDataUpdate userDataUpdate)
        {
            // Exits before any service lookup when there are no rewards, so no event is sent.
            if (userDataUpdate.Rewards.IsEmpty())
            {
                return;
            }

            var gameDataService = ServiceLocator.Service<GameDataService>.Instance;
            var campaignService = ServiceLocator.Service<CampaignService>.Instance;
            var rankingService = ServiceLocator.Service<IRankingService>.Instance;

            var eventType = "-";
            var eventSummary = string.Empty;
            var eventContext = string.Empty;
            switch (gameDataService.GameType)
            {
                case GameType.Campaign:
                    if (campaignService.SelectedGroup == campaignService.Groups[0])
                    {
                        eventType = "FTUX Milestone";
                    }
                    else
                    {
                        eventType = "Campaign Milestone";
                    }
                    // Indexes of the group and stage, joined by a dash. Group index 2 and stage
                    // index 4 give "2-4" and the context "milestone-2-4".
                    eventSummary = campaignService.Groups.IndexOf(campaignService.SelectedGroup) + "-" + campaignService.SelectedGroup.Stages.IndexOf(campaignService.SelectedStage);
                    eventContext = "milestone-" + eventSummary;
                    // The milestone string is passed in EconomyTransaction's summary slot and
                    // "Battle Completion" in its context slot, so resources_summary begins with
                    // "milestone-2-4".
                    EconomyTransaction(eventType, eventContext, "Battle Completion", userDataUpdate);
                    break;
                case GameType.Ranked:
                    {
                        // Only the first RankedWinReward is split out. Its amount is reported
                        // alone as a "soft" resource update, with an empty summary because
                        // eventContext is still empty here.
                        var rankedRewards = userDataUpdate.Rewards.OfType<RankedWinReward>().ToList();
                        if (rankedRewards.Count > 0) {
                            var winUserDataUpdate = new UserDataUpdate(new Dictionary<string, DataUpdate>()
                            {
                                { "soft", new DataUpdate(0, rankedRewards[0].Amount, 0, true) }
                            });
                            eventType = "Ranked Reward";

                            EconomyTransaction(eventType, eventContext, "Battle Completion", winUserDataUpdate);
                        }

                        // The copy has the split-out win amount removed from "soft", so that
                        // currency is not reported again. Whatever rewards remain are sent as a
                        // milestone tagged with the rank for the new trophy count.
                        var rankedMilestoneUpdate = userDataUpdate.Copy();
                        if (rankedRewards.Count > 0)
                        {
                            rankedMilestoneUpdate.RemoveResources("soft", rankedRewards[0].Amount);
                        }

                        if (!rankedMilestoneUpdate.Rewards.IsEmpty())
                        {
                            eventType = "Ranked Milestone";
                            eventSummary = rankingService.GetRankForTrophyCount(userDataUpdate.NewTrophyCount).ToString();
                            eventContext = "milestone-" + eventSummary;
                            EconomyTransaction(eventType, eventContext, "Battle Completion", rankedMilestoneUpdate);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends one economy_transactions event. The summary is extended with the cards gained, and
        /// the signed change of each currency type is read from userDataUpdate.
        /// </summary>
        public void EconomyTransaction(string type, string summary, string context, UserDataUpdate userDataUpdate)
        {
            var resourceService = ServiceLocator.Service<IResourceService>.Instance;
            
            // A null summary becomes empty, so the Length checks below cannot throw.
            summary = !string.IsNullOrEmpty(summary) ? summary : string.Empty;
            var cardsGained = string.Empty;
            // Only cards with a positive Received count are listed, as "id-count" separated by
            // commas.
            userDataUpdate.ForEachCardChange((cardId, dataUpdate) =>
            {
                if (dataUpdate.Received <= 0)
                {
                    return;
                }
                cardsGained += cardsGained.Length <= 0 ? string.Empty : ",";
                cardsGained += cardId + "-" + dataUpdate.Received;
            });
            if (cardsGained.Length > 0)
            {
                // A colon separates an existing summary from the card list. For example,
                // "milestone-2-4" plus cards A×2 and B×1 gives "milestone-2-4:A-2,B-1", and an
                // empty summary gives just "A-2,B-1".
                summary = string.Format("{0}{1}{2}", summary, summary.Length <= 0 ? string.Empty : ":", cardsGained);
            }
            
            int gemsChange = 0;
            int goldChange = 0;
            int wildcardChange = 0;
            // Each currency field is assigned, not summed, so if several updated resources share
            // one type, the last one visited wins. Resources that are not Gold, Gems or WildCard
            // do not affect the event.
            userDataUpdate.ForEachResourceChange((resourceId, dataUpdate) =>
            {
                var resource = resourceService.GetResource(resourceId);
                
                if (resource is Gold)
                {
                    goldChange = dataUpdate.Diff;
                }
                else if (resource is Gems)
                {
                    gemsChange = dataUpdate.Diff;
                }
                else if (resource is WildCard)
                {
                    wildcardChange = dataUpdate.Diff;
                }
            });

            Dictionary<string, object> eventFields = new Dictionary<string, object>
            {
                { "type", type },
                { "resources_summary", summary },
                { "hard_currency_change", gemsChange },
                { "soft_currency_change", goldChange },
                { "soft_currency_2_change", wildcardChange },
                { "context_of_offer", context }
            };

            LogFields(eventFields);

            KongregateAPI.GetAPI().Analytics.AddEvent("economy_transactions", eventFields);
        }

        /// <summary>
        /// ad_start is sent at once. ad_end is sent with the same field dictionary when the
        /// promise's Done callback runs.
        /// </summary>
        public void AdStart(IPromise promise, string type, string context, string reward)
        {
            Dictionary<string, object> eventFields = new Dictionary<string, object>()
            {
                { "ad_type", type },
                { "context_of_offer", context },
                { "reward", reward }
            };

            LogFields(eventFields);

            KongregateAPI.GetAPI().Analytics.AddEvent("ad_start", eventFields);

            promise.Done(() =>
            {
                KongregateAPI.GetAPI().Analytics.AddEvent("ad_end", eventFields);
            });
        }

        public void LoadingEnds(string type)
        {
            // Milliseconds since TimeLoadingStarted, truncated by the int cast; no code in this
            // class writes that key.
            int loadTime = (int)(DateTime.Now - DataStorage<AnalyticsDataKey>.GetData<DateTime>(AnalyticsDataKey.TimeLoadingStarted)).TotalMilliseconds;
            Dictionary<string, object> eventFields = new Dictionary<string, object>()
            {
                { "load_time_ms", loadTime },
                { "loading_type", type }
            };

            LogFields(eventFields);

            KongregateAPI.GetAPI().Analytics.AddEvent("loading_ends", eventFields);
        }

        /// <summary>
        /// Forwards the four navigation strings unchanged; result defaults to empty.
        /// </summary>
        public void NavigationAction(string window, string panel, string origin, string result = "")
        {
            Dictionary<string, object> eventFields = new Dictionary<string, object>()
            {
                { "nav_element_name", window },
                { "sub_nav_element_name", panel },
                { "origin", origin },
                { "result", result }
            };

            LogFields(eventFields);
            
            KongregateAPI.GetAPI().Analytics.AddEvent("nav_actions", eventFields);
        }

        /// <summary>
        /// Computes the deck summary that play_ends reports: composition string, average level and
        /// mana cost, and level and rarity histograms.
        /// </summary>
        private class DeckStatistics
        {
            public Kingdom Kingdom { get { return this.kingdom; } }
            public string DeckComposition { get { return this.deckComposition; } }
            public float AverageCardLevel { get { return this.averageCardLevel; } }
            public float AverageManaCost { get { return this.averageManaCost; } }
            public string LevelDistribution { get { return this.levelDistribution; } }
            public string RarityDistribution { get { return this.rarityDistribution; } }

            private string deckComposition = string.Empty;
            private Kingdom kingdom;
            private float averageCardLevel;
            private float averageManaCost;
            private string levelDistribution = string.Empty;
            private string rarityDistribution = string.Empty;

            public DeckStatistics(Dictionary<string, int> deck, Kingdom kingdom)
            {
                this.kingdom = kingdom;
                
                var collectionManager = ServiceLocator.Service<ICardCollectionManager>.Instance;
                var configManager = ServiceLocator.Service<ICardConfigManager>.Instance;
                // Five level slots and four rarity slots, so a card level must be between 1 and 5
                // and a rarity must cast to 0 through 3; any other value throws
                // IndexOutOfRangeException.
                var levelArray = new int[5];
                var rarityArray = new int[4];
                // Only the dictionary keys are read, so each distinct card counts once, whatever
                // count is stored as its value.
                foreach (var cardId in deck.Keys)
                {
                    // The card is looked up in the ServiceLocator collection whichever deck is
                    // passed in, and a card absent from it counts as level 1. Mana cost and rarity
                    // always come from the level 1 template.
                    var card = collectionManager.GetCard(cardId);
                    var template = configManager.GetCardTemplate(cardId, 1);
                    var level = card != null ? card.Level : 1;

                    // A comma goes before every entry except the first, giving text such as
                    // "c1-3,c2-1".
                    this.deckComposition += deckComposition.Length <= 0 ? string.Empty : ",";
                    this.deckComposition += (cardId + "-" + level);

                    this.averageCardLevel += level;
                    levelArray[level - 1]++;

                    this.averageManaCost += template.ManaCost;
                    rarityArray[(int)template.Rarity] += 1;
                }

                // The sums become means over distinct cards; levels 1, 2 and 3 average 2. An empty
                // deck divides 0 by 0 in float arithmetic and gives NaN.
                this.averageCardLevel /= deck.Count();
                this.averageManaCost /= deck.Count();

                // Histogram counts are joined in slot order. For example, three level 1 cards and
                // one level 2 card give "3,1,0,0,0".
                this.levelDistribution = string.Join(",", levelArray.Select(value => value.ToString()).ToArray());
                this.rarityDistribution = string.Join(",", rarityArray.Select(value => value.ToString()).ToArray());
            }
        }
    }
}
