/*
 * Holds the player's identity and progression values behind read-only properties, and the Update
 * methods are the only way to change them. Most updates also write the new value into the
 * analytics data storage under a matching key. Name, rank and level changes are then announced
 * through the three Action callbacks, after the field is stored, so listeners read the new value.
 * User ID, trophy count and bonus trophies change without a callback.
 */
using System;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Network;

namespace Pelsara.Mirage.Multiplayer {

    public class UserData {
        private string userId = string.Empty;
        private string displayName = string.Empty;
        private Level level;
        private int experience;
        private int trophyCount;
        private int bonusTrophies;
        private int rank;
        /// <summary>
        /// Starts at int.MaxValue so the first UpdateRank always records a season best; e.g.
        /// UpdateRank(12) sets it to 12, UpdateRank(20) leaves 12, UpdateRank(5) makes it 5.
        /// </summary>
        private int seasonRank = int.MaxValue;

        public string UserID { get { return userId; } }
        public string DisplayName { get { return displayName; } }
        public Level Level { get { return level; } }
        public int Experience { get { return experience; } }
        public int TrophyCount { get { return trophyCount; } }
        public int BonusTrophies { get { return bonusTrophies; } }
        public int Rank { get { return rank; } }

        public int SeasonRank { get { return seasonRank; } }

        public Action<string> OnDisplayNameChanged;
        public Action<int> OnRankChanged;
        public Action<Level> OnLevelChanged;

        public void UpdateUserID(string newUserId) {
            userId = newUserId;
            DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.UserId, userId);
        }

        public void UpdateUserName(string newUserName) {
            displayName = newUserName;
            DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.Username, displayName);
            OnDisplayNameChanged.Dispatch(newUserName);
        }

        public void UpdateRank(int newRank) {
            rank = newRank;
            // A smaller number counts as a better rank here, and the season best is updated before
            // the callback fires so listeners see both values current.
            if (rank < seasonRank)
                UpdateHighestRank(newRank);
            DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.UserRank, rank);
            OnRankChanged.Dispatch(rank);
        }

        /// <summary>
        /// Sets the value unconditionally, even to a worse rank, unlike the check in UpdateRank.
        /// </summary>
        public void UpdateHighestRank(int highestRank) {
            seasonRank = highestRank;
        }

        public void UpdateTrophyCount(int newTrophyCount) {
            trophyCount = newTrophyCount;
            DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.UserTrophies, trophyCount);
        }

        public void UpdateBonusTrophies(int newTrophyCount) {
            bonusTrophies = newTrophyCount;
        }

        public void UpdateLevel(Level newLevel, int experience) {
            level = newLevel;
            this.experience = experience;
            // Only the level index goes to analytics; experience is kept locally.
            DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.UserLevel, level.LevelIndex);
            OnLevelChanged.Dispatch(level);
        }
    }
}
