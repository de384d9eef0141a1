/*
 * Builds the ordered list of rewards the reward display window steps through, from a list, an
 * array, a server user-data update or a reward collection. The update constructor sets the display
 * order: match result, ranked win resource, rank change, grouped cards, packs, other resources,
 * then grouped quest progress. Show passes this object to one RewardDisplayWindow, fetched from
 * the window service and cached in a static field.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Rewards;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class ProgressReward
    {
        private static RewardDisplayWindow cachedRewardDisplayWindow;

        private List<Reward> rewards;
        private bool returnToPreviousScreen = true;

        /// <summary>
        /// The list is stored as given rather than copied, so later changes by the caller show
        /// through Rewards.
        /// </summary>
        public ProgressReward(List<Reward> rewards)
        {
            this.rewards = rewards;
        }

        public ProgressReward(Reward[] targetRewards)
        {
            this.rewards = targetRewards.ToList();
        }

        /// <summary>
        /// Example: a ranked win with a ranked-win resource, two cards, one pack, one other
        /// resource and one quest that gained progress yields Victory, the ranked-win resource,
        /// Rank, a CardRewardList of 2, the pack, the other resource, and a QuestRewardList of 1.
        /// If both flags are true, the win branch applies.
        /// </summary>
        public ProgressReward(UserDataUpdate userDataUpdate, bool matchWon = false, bool matchLost = false)
        {
            var rewards = new List<Reward>();

            var is_showing_victory_or_defeat = matchWon || matchLost;

            if (is_showing_victory_or_defeat)
                rewards.Add(matchWon ? (Reward) new VictoryReward() : (Reward) new DefeatReward());

            var all_rewards = userDataUpdate.Rewards;

            var resource_rewards = all_rewards.OfType<ResourceReward>().ToList();
            // It is pulled from the resource list only on a win, so it shows once, right after
            // victory; otherwise it stays with the other resources.
            var ranked_win_reward = resource_rewards.FirstOrDefault(r => r is RankedWinReward);
            if (matchWon && ranked_win_reward != null)
            {
                resource_rewards.Remove(ranked_win_reward);
                rewards.Add(ranked_win_reward);
            }

            // A rank change is added only to victory or defeat screens of ranked games.
            if (is_showing_victory_or_defeat &&
                Service<GameDataService>.Instance.GameType == GameType.Ranked)
                rewards.Add(new RankReward(userDataUpdate.OldTrophyCount, userDataUpdate.NewTrophyCount));

            // All cards are grouped into one entry, and none is added when there are no cards.
            var card_rewards = all_rewards.OfType<CardReward>().ToList();
            if (card_rewards.Count > 0)
                rewards.Add(new CardRewardList(card_rewards));

            rewards.AddRange(all_rewards.OfType<Pelsara.Mirage.Rewards.PackReward>().Cast<Reward>());
            rewards.AddRange(resource_rewards.Cast<Reward>());

            // Quest updates that are null or have no positive progress are skipped, so the added
            // list is never empty.
            if (userDataUpdate.QuestUpdates.Any(qu => qu != null && qu.ProgressGained > 0))
            {
                var quest_rewards = new List<Rewards.QuestReward>();
                for (int i = 0; i < userDataUpdate.QuestUpdates.Count; i++)
                {
                    var quest_update = userDataUpdate.QuestUpdates[i];
                    if (quest_update == null || quest_update.ProgressGained <= 0) continue;

                    quest_rewards.Add(new Rewards.QuestReward(quest_update));
                }

                rewards.Add(new QuestRewardList(quest_rewards));
            }

            this.rewards = rewards;
        }

        public ProgressReward(RewardCollection rewardCollection)
        {
            var rewards = new List<Reward>();

            if (rewardCollection.CardRewards.Count > 0)
                rewards.Add(new CardRewardList(rewardCollection.CardRewards));

            rewards.AddRange(rewardCollection.PackRewards.ToArray());
            rewards.AddRange(rewardCollection.ResourceRewards.ToArray());

            this.rewards = rewards;
        }

        public IList<Reward> Rewards
        {
            get
            {
                // A read-only wrapper: callers cannot add or remove entries, but they still see
                // later changes to the list.
                return rewards.AsReadOnly();
            }
        }

        public bool ReturnToPreviousScreen
        {
            get { return returnToPreviousScreen; }
        }

        /// <summary>
        /// Static, so every instance shares one window; the lookup runs again whenever the cache is
        /// null.
        /// </summary>
        private static RewardDisplayWindow RewardDisplayWindow
        {
            get
            {
                if (cachedRewardDisplayWindow == null)
                    cachedRewardDisplayWindow = new ServiceReference<IWindowService>().Reference.GetWindow<RewardDisplayWindow>();
                return cachedRewardDisplayWindow;
            }
        }

        public IPromise Show()
        {
            return RewardDisplayWindow.Show(this);
        }

        /// <summary>
        /// ReturnToPreviousScreen starts true; this is the only way to change it.
        /// </summary>
        public void SetReturnToPreviousScreen(bool shouldReturn)
        {
            returnToPreviousScreen = shouldReturn;
        }
    }
}
