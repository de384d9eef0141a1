/*
 * Tracks the player's rank from startup server data: it maps trophy counts to rank numbers, gives
 * the minimum trophies and the rewards for each rank, reads reward brackets from general config,
 * and runs the season reset. Initialize must be called once before any lookup, because the lookup
 * tables and the reset time are only filled there. The season reset timestamp is kept as a string
 * in PlayerPrefs so that SeasonHasChanged can compare the last stored season with the current one.
 * A timer zeroes the trophies and raises OnRankResetEvent when the reset time arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Helpers.CommaSeperatedValues;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Rewards;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer.Ranking
{
    /// <summary>
    /// Handles the player's rank, based on their current trophy count.
    /// </summary>
    public class RankingService : IRankingService
    {
        /// <summary>
        /// PlayerPrefs key for the last acknowledged season reset time, stored as a Unix timestamp
        /// string.
        /// </summary>
        private const string RANK_RESET_KEY = "SB_SEASON_RESET";

        public event Action OnRankResetEvent;

        /// <summary>
        /// Equals the number of configured ranks. GetRewardList and GetMinTrophiesForRank treat it
        /// as the largest rank number, so rank keys are expected to run from 1 up to this count,
        /// with rank 1 at the top.
        /// </summary>
        public int LowestRank
        {
            get { return lowestRank; }
        }

        public DateTime ResetTime
        {
            get { return resetTime.FromUnixTimestamp(); }
        }

        public List<int> BracketList
        {
            get { return bracketList; }
        }

        private Dictionary<int, int> minTrophiesPerRank;
        /// <summary>
        /// InitializeRanks fills this with one entry for each trophy count below the top rank's
        /// threshold. Counts with no entry resolve to rank 1.
        /// </summary>
        private Dictionary<int, int> rankPerTrophyCount;
        private Dictionary<int, RewardCollection> rewardsPerRank;

        private int lowestRank;
        private ulong resetTime;
        private List<int> bracketList;

        private bool initialized;

        #region Initialize

        /// <summary>
        /// A second call logs a warning and returns without reloading any config.
        /// </summary>
        public void Initialize(ServerStartupData startupData)
        {
            if (initialized)
            {
                Debug.LogWarning("The service was already initialized.");
                return;
            }

            InitializeTimer(startupData);
            InitializeRanks(startupData);
            InitializeBrackets(startupData);

            initialized = true;
        }

        public void UpdateStoredSeasonReset()
        {
            PlayerPrefs.SetString(RANK_RESET_KEY, resetTime.ToString());
        }

        /// <summary>
        /// Storing "0" makes SeasonHasChanged return true whenever ResetTime is more than five
        /// minutes after the Unix epoch.
        /// </summary>
        public void CheatStoredSeasonReset()
        {
            PlayerPrefs.SetString(RANK_RESET_KEY, 0.ToString());
        }

        /// <summary>
        /// Determines, based on stored data, whether we started a new season.
        /// </summary>
        public bool SeasonHasChanged()
        {
            var storedValue = PlayerPrefs.GetString(RANK_RESET_KEY, string.Empty);
            if (string.IsNullOrEmpty(storedValue))
                return false;

            // The five-minute margin stops a small drift in the server's reset time from counting
            // as a new season. With a stored time T, a reset at T+3 min gives false and a reset at
            // T+10 min gives true. A stored value that is not a number makes ulong.Parse throw.
            return ulong.Parse(storedValue)
                              .FromUnixTimestamp()
                              .AddMinutes(5) < ResetTime;
        }

        private void InitializeTimer(ServerStartupData startupData)
        {
            resetTime = startupData.TimerConfig.rankReset;

            // On first run the current reset is stored as the baseline, so SeasonHasChanged stays
            // false until the server's reset time moves on.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(RANK_RESET_KEY, string.Empty)))
                UpdateStoredSeasonReset();

            // The delay is measured against the server's current time from the timer config, not
            // against the device clock.
            DateTime currentTimestamp = startupData.TimerConfig.current.FromUnixTimestamp();
            
            Routine.WaitForSeconds((float)(ResetTime - currentTimestamp).TotalSeconds, true, Reset);
        }

        /// <summary>
        /// Worked case with keys 1, 2, 3 and minimums {1:300, 2:100, 3:0}: sorted descending this
        /// gives [3, 2, 1]. Rank 3 fills counts 0–99, up to rank 2's minimum, and rank 2 fills
        /// 100–299. The last rank gets no entries, so 300 or more falls back to rank 1. Each step
        /// reads the key one below the current rank, so that key must exist or the indexer throws.
        /// </summary>
        private void InitializeRanks(ServerStartupData startupData)
        {
            minTrophiesPerRank = startupData.RanksConfig;
            rewardsPerRank = startupData.RankRewards;
            List<int> ranks = minTrophiesPerRank.Keys.ToList();
            ranks.Sort();
            ranks.Reverse();

            lowestRank = ranks.Count;

            rankPerTrophyCount = new Dictionary<int, int>();
            // trophyCount carries across ranks, so each range starts where the previous one ended.
            int rankIndex = 0, trophyCount = 0;
            for (; rankIndex < ranks.Count - 1; rankIndex++)
            {
                for (int maxTrophyCount = minTrophiesPerRank[ranks[rankIndex] - 1]; trophyCount < maxTrophyCount; ++trophyCount)
                {
                    rankPerTrophyCount[trophyCount] = ranks[rankIndex];
                }
            }
        }

        private void InitializeBrackets(ServerStartupData startupData)
        {
            bracketList = new List<int>();

            // Only the first CSV row is used, and an empty or missing setting leaves the list
            // empty. A non-numeric cell makes int.Parse throw.
            string bracketString = GeneralConfig.GetStringFromConfig("rank-thresholds");

            if (string.IsNullOrEmpty(bracketString))
                return;

            var values = CsvUtility.Read(bracketString);
            if (values.Count < 1)
                return;

            for (int i = 0; i < values[0].Count; i++)
            {
                var column = values[0];
                bracketList.Add(int.Parse(column[i]));
            }
        }

        #endregion

        #region Rank Updates

        private void Reset()
        {
            var userDataService = Service<UserDataService>.Instance;
            
            userDataService.UserData.UpdateTrophyCount(0);
            // The rank for zero trophies comes from the bottom of the InitializeRanks table.
            userDataService.UserData.UpdateRank(GetRankForTrophyCount(0));
            userDataService.UserData.UpdateHighestRank(GetRankForTrophyCount(0));
            OnRankResetEvent.Dispatch();
        }

        public List<KeyValuePair<int, RewardCollection>> GetRewardList()
        {
            var list = new List<KeyValuePair<int, RewardCollection>>();
            // Rewards are listed from the lowest rank down to rank 1. Every rank in that range
            // needs a reward entry, or the indexer throws.
            for (int i = lowestRank; i > 0; i--)
            {
                list.Add(new KeyValuePair<int, RewardCollection>(i, rewardsPerRank[i]));
            }

            return list;
        }

        public int GetMinTrophiesForRank(int rank)
        {
            if (rank < 1)
            {
                Debug.LogWarning("Can't get the trophies for a rank lower than 1!");
                return -1;
            }

            // If the rank is higher then the max rank we have we override it so we return the max amount of leage points for our max rank.
            if (rank > lowestRank)
            {
                rank = lowestRank;
            }

            // Returns -1 for a rank below 1 or a rank missing from config. With lowestRank 3,
            // asking for rank 5 returns rank 3's minimum.
            int minTrophyCount;
            if (!minTrophiesPerRank.TryGetValue(rank, out minTrophyCount))
            {
                Debug.LogWarningFormat("Unknown rank -{0}-!", rank);
                return -1;
            }

            return minTrophyCount;
        }

        public int GetRankForTrophyCount(int trophyCount)
        {
            if (trophyCount < 0)
            {
                Debug.LogWarning("You can't have a negative trophy count! Can't find rank!");
                return -1;
            }

            int minTrophyCount;
            // The value looked up here is a rank number. A count past the end of the table, such
            // as 350 in the InitializeRanks example, gives rank 1.
            if (!rankPerTrophyCount.TryGetValue(trophyCount, out minTrophyCount))
                minTrophyCount = 1;

            return minTrophyCount;
        }

        #endregion
    }
}
