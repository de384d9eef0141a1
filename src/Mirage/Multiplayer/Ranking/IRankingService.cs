using System;
using System.Collections.Generic;
using Pelsara.Mirage.Rewards;

namespace Pelsara.Mirage.Multiplayer.Ranking
{
    /// <summary>
    /// The ranks of the ranked ladder: trophies needed for each, their rewards and the season
    /// reset.
    /// </summary>
    public interface IRankingService
    {
        event Action OnRankResetEvent;
        int LowestRank { get; }
        DateTime ResetTime { get; }
        List<int> BracketList { get; }
        void Initialize(ServerStartupData startupData);
        void UpdateStoredSeasonReset();
        bool SeasonHasChanged();
        List<KeyValuePair<int, RewardCollection>> GetRewardList();
        int GetMinTrophiesForRank(int rank);
        int GetRankForTrophyCount(int trophyCount);
    }
}
