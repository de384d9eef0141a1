/*
 * Models account changes reported by the server. DataUpdate holds one counter's current value with
 * its received and spent amounts, ChestData one opened chest, and UserDataUpdate gathers trophy,
 * level, resource and card changes. The UserDataUpdate constructor turns these into an ordered
 * Reward list and splits card gains between chest packs and loose card rewards, so each card is
 * counted once. Copy and RemoveResources then derive adjusted state from that data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Rewards;

namespace Pelsara.Mirage.Multiplayer
{
    public class DataUpdate
    {
        private int current;
        private int spent;
        private int received;
        private bool hasAdUpgrade;
        
        /// <summary>
        /// Arguments come as current, received, spent, which differs from the field order; Copy and
        /// RemoveResources pass them in this order.
        /// </summary>
        public DataUpdate(int current, int received, int spent, bool hasAdUpgrade)
        {
            this.current = current;
            this.received = received;
            this.hasAdUpgrade = hasAdUpgrade;
            this.spent = spent;
        }
        public int Current
        {
            get { return current; }
        }
        /// <summary>
        /// Previous is worked back from the net change. For example, current 120, received 30 and
        /// spent 10 give Diff 20 and Previous 100.
        /// </summary>
        public int Previous
        {
            get { return Current - Diff; }
        }
        public int Spent
        {
            get { return spent; }
        }
        public int Received
        {
            get { return received; }
        }
        public int Diff
        {
            get { return received - spent; }
        }
        public bool HasAdUpgrade
        {
            get { return hasAdUpgrade; }
        }
        
        public DataUpdate Copy()
        {
            return new DataUpdate(current, received, spent, hasAdUpgrade);
        }
    }

    /// <summary>
    /// Content maps card id to count and is kept by reference, so the UserDataUpdate constructor
    /// may add entries to the caller's dictionary.
    /// </summary>
    public class ChestData
    {
        private string visualId;
        private Dictionary<string, int> content;
        private bool hasAdUpgrade;
        public ChestData(string visualId, Dictionary<string, int> content, bool hasAdUpgrade)
        {
            this.visualId = visualId;
            this.content = content;
            this.hasAdUpgrade = hasAdUpgrade;
        }

        public string VisualId
        {
            get { return visualId; }
        }

        public Dictionary<string, int> Content
        {
            get { return content; }
        }

        public bool HasAdUpgrade
        {
            get { return hasAdUpgrade; }
        }
    }

    public class CardDataUpdate
    {
        private string cardId;
        private int newCurrentExperience;
        private int newLevel;

        public CardDataUpdate(string cardId, int newCurrentExperience, int newLevel)
        {
            this.cardId = cardId;
            this.newCurrentExperience = newCurrentExperience;
            this.newLevel = newLevel;
        }

        public string CardId
        {
            get { return cardId; }
        }

        public int NewCurrentExperience
        {
            get { return newCurrentExperience; }
        }

        public int NewLevel
        {
            get { return newLevel; }
        }
    }
    public class UserDataUpdate
    {
        private DataUpdate trophyChange;
        private UserLevelData userLevel;
        private Dictionary<string, DataUpdate> resourceChanges;
        private Dictionary<string, DataUpdate> cardChanges;
        private List<Reward> rewards;
        private List<QuestUpdate> questUpdates;
        
        /// <summary>
        /// In this resource-only variant, trophy, level, card, chest and quest data are null and no
        /// ranked reward is made. HasTrophyChange is then false, and the trophy getters must not be
        /// read.
        /// </summary>
        public UserDataUpdate(Dictionary<string, DataUpdate> resourceChanges)
                                                        : this(null, 0, false, false, false, null, resourceChanges, null, null, null)
        {
        }

        public UserDataUpdate(DataUpdate trophyChange, int rankReward, bool wonRankedMatch, bool hasBonusStar, bool hasFirstWin, UserLevelData userLevelData, Dictionary<string, DataUpdate> resourceChanges, Dictionary<string, DataUpdate> cardChanges, List<ChestData> chestData, List<QuestUpdate> questUpdates)
        {
            this.trophyChange = trophyChange;
            this.userLevel = userLevelData;
            this.resourceChanges = resourceChanges;
            this.cardChanges = cardChanges;
            this.questUpdates = questUpdates;
            // Rewards are appended in a fixed order: the ranked win reward, then resource rewards,
            // one pack per chest, and loose card rewards last.
            rewards = new List<Reward>();
            if (wonRankedMatch)
            {
                rewards.Add(new RankedWinReward(rankReward, hasBonusStar, hasFirstWin));
            }

            if (resourceChanges != null)
            {
                foreach (string resourceId in resourceChanges.Keys)
                {
                    int count = resourceChanges[resourceId].Received;
                    // Soft currency is reduced by rankReward so that amount is not listed twice.
                    // For example, received 50 with rankReward 20 gives a ResourceReward of 30,
                    // and a result of zero or less adds none.
                    if (resourceId == "soft")
                    {
                        count -= rankReward;
                    }
                    if (count <= 0)
                    {
                        continue;
                    }
                    rewards.Add(new ResourceReward(resourceId, count));
                }
            }

            // Chests become packs only when cardChanges is non-null, and addedCards tallies how
            // many of each card the packs already show.
            if (cardChanges != null)
            {
                var addedCards = new Dictionary<string, int>();
                if (chestData != null)
                {
                    for (int i = 0; i < chestData.Count; i++)
                    {
                        ChestData data = chestData[i];
                        bool shuffleCards = true;
                        // A lone chest with empty content is filled with one of each changed card,
                        // in the chest's own dictionary, and is left unshuffled.
                        if (chestData.Count == 1 && data.Content.Count == 0)
                        {
                            foreach (string cardId in cardChanges.Keys)
                            {
                                if (!addedCards.ContainsKey(cardId))
                                {
                                    addedCards[cardId] = 0;
                                }

                                if (!data.Content.ContainsKey(cardId))
                                {
                                    data.Content[cardId] = 0;
                                }
                                
                                // The loop below counts the card towards addedCards from
                                // data.Content.
                                data.Content[cardId] = data.Content[cardId] + 1;
                            }
                            shuffleCards = false;
                        }

                        var cardRewards = new List<CardReward>();
                        foreach (KeyValuePair<string, int> content in data.Content)
                        {
                            cardRewards.Add(new CardReward(content.Key, content.Value));
                        }

                        // With two or more cards, Shuffle runs first, then the first card of the
                        // highest rarity is moved to the end, so the best card comes last.
                        if (shuffleCards && cardRewards.Count > 1)
                        {
                            cardRewards.Shuffle();
                            var bestRarity = cardRewards.Max(c => c.CardTemplate.Rarity);
                            var bestRarityCardReward = cardRewards.FirstOrDefault(c => c.CardTemplate.Rarity == bestRarity);
                            cardRewards.Remove(bestRarityCardReward);
                            cardRewards.Add(bestRarityCardReward);
                        }

                        bool hasAdBonus = data.HasAdUpgrade;
                        rewards.Add(new PackReward(data.VisualId, cardRewards, 1, hasAdBonus));

                        // Counts accumulate across chests. For example, card A appearing twice in
                        // one chest and once in another gives addedCards A = 3.
                        foreach (string cardId in data.Content.Keys)
                        {
                            if (!addedCards.ContainsKey(cardId))
                            {
                                addedCards[cardId] = 0;
                            }

                            addedCards[cardId] += data.Content[cardId];
                        }
                    }
                }

                // Only the part of each card gain not already shown in packs becomes a loose
                // CardReward. For example, received 3 with 2 in packs gives a reward of 1, and 3
                // or more in packs gives none.
                foreach (string cardId in cardChanges.Keys)
                {
                    int count = cardChanges[cardId].Received;

                    if (addedCards.TryGetValue(cardId, out var addedCardCount))
                    {
                        count -= addedCardCount;
                    }
                    if (count <= 0)
                    {
                        continue;
                    }
                    bool hasAdBonus = cardChanges[cardId].HasAdUpgrade;
                    rewards.Add(new CardReward(cardId, count, hasAdBonus));
                }
            }
        }

        /// <summary>
        /// These trophy getters read trophyChange directly, so check HasTrophyChange first for
        /// updates built without trophy data.
        /// </summary>
        public int OldTrophyCount
        {
            get { return trophyChange.Previous; }
        }

        public int NewTrophyCount
        {
            get { return trophyChange.Current; }
        }

        public int TrophyChange
        {
            get { return trophyChange.Diff; }
        }

        public bool HasTrophyChange
        {
            get { return trophyChange != null; }
        }

        public UserLevelData UserLevel
        {
            get { return userLevel; }
        }

        /// <summary>
        /// This does nothing when no resource changes were given; otherwise it calls back once per
        /// dictionary entry.
        /// </summary>
        public void ForEachResourceChange(Action<string, DataUpdate> callback)
        {
            if (resourceChanges == null)
            {
                return;
            }
            foreach (KeyValuePair<string, DataUpdate> resourceChange in resourceChanges)
            {
                callback(resourceChange.Key, resourceChange.Value);
            }
        }

        public void ForEachCardChange(Action<string,DataUpdate> callback)
        {
            if (cardChanges == null)
            {
                return;
            }
            foreach (KeyValuePair<string, DataUpdate> cardChanges in cardChanges)
            {
                callback(cardChanges.Key, cardChanges.Value);
            }
        }

        /// <summary>
        /// This returns the live list, so caller edits affect this object and what RemoveResources
        /// finds.
        /// </summary>
        public List<Reward> Rewards
        {
            get { return rewards; }
        }

        public IList<QuestUpdate> QuestUpdates
        {
            get { return questUpdates.AsReadOnly(); }
        }
        
        /// <summary>
        /// Copy deep-copies the trophy, resource and card DataUpdates but shares userLevel, and it
        /// needs all three to be non-null. Because no rank reward, chests or quests are passed, the
        /// copy's Rewards are rebuilt from full received amounts, and every card gain becomes a
        /// loose CardReward.
        /// </summary>
        public UserDataUpdate Copy()
        {
            var trophies = trophyChange.Copy();
            
            var resourceChanges = new Dictionary<string, DataUpdate>();
            foreach (KeyValuePair<string, DataUpdate> pair in this.resourceChanges)
            {
                resourceChanges[pair.Key] = pair.Value.Copy();
            }
            
            var cardChanges = new Dictionary<string, DataUpdate>();
            foreach (KeyValuePair<string, DataUpdate> pair in this.cardChanges)
            {
                cardChanges[pair.Key] = pair.Value.Copy();
            }

            return new UserDataUpdate(trophies, 0, false, false, false, userLevel, resourceChanges, cardChanges, null, null);
        }

        /// <summary>
        /// Current and received both drop by amount while spent stays, so Previous is unchanged.
        /// For example, current 100, received 30, spent 0 minus 10 gives current 90, received 20,
        /// and Previous still 70. resourceId must already be a key.
        /// </summary>
        public void RemoveResources(string resourceId, int amount)
        {
            var dataUpdate = resourceChanges[resourceId];
            resourceChanges[resourceId] = new DataUpdate(dataUpdate.Current - amount,
                dataUpdate.Received - amount,
                dataUpdate.Spent, dataUpdate.HasAdUpgrade);

            // The first matching ResourceReward is replaced by a reduced one appended at the
            // list's end. If amount exceeds it, the reward is dropped; if amount equals it, a
            // zero-amount reward remains.
            ResourceReward found = rewards.OfType<ResourceReward>().FirstOrDefault(r => r.Resource.Id == resourceId);
            if (found == null)
            {
                return;
            }
            rewards.Remove(found);
            if (found.Amount - amount < 0)
            {
                return;
            }
            rewards.Add(new ResourceReward(resourceId, found.Amount - amount));
        }
    }
}
