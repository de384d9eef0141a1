/*
 * All-or-nothing achievement driven by the user's rank. Progress is set once in Initialize from
 * the current rank and again on every rank change.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.GameActivities
{
    public class ReachRankAchievement : CountableAchievement
    {
        private static readonly ServiceReference<UserDataService> userDataService = new ServiceReference<UserDataService>();

        public override void Initialize()
        {
            base.Initialize();

            userDataService.Reference.UserData.OnRankChanged += OnRankChanged;
            OnRankChanged(userDataService.Reference.UserData.Rank);
        }

        private void OnRankChanged(int currentRank)
        {
            // Complete when the rank is at or below targetValue. With target 10, rank 7 gives 1
            // and rank 12 gives 0.
            float progress = targetValue < currentRank ? 0f : 1f;
            SetProgress(progress);
        }
    }
}
