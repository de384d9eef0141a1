using System;
using Promises;

namespace Pelsara.Mirage.Ads.RewardVideo
{
    /// <summary>
    /// Rewarded videos on a build with no ad network: no video is ever available, and showing one
    /// fails with NoAdNetwork.
    /// </summary>
    public class RewardedVideoManager : IRewardedVideoManager
    {
        public event Action OnRewardedVideoStarted { add { } remove { } }

        public void Initialize()
        {
        }

        public bool IsAvailable(RewardedVideoAdPlacement placement)
        {
            return false;
        }

        public IPromise ShowRewardedVideo(RewardedVideoAdPlacement placement)
        {
            return Promise.Rejected(new InvalidOperationException(AdUnavailabilityReason.NoAdNetwork.ToString()));
        }
    }
}
