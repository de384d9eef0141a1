using System;
using Promises;

namespace Pelsara.Mirage.Ads.RewardVideo
{
    /// <summary>
    /// Rewarded video ads: whether one can be shown for a placement, and showing it; the promise
    /// resolves once the video was watched to the end.
    /// </summary>
    public interface IRewardedVideoManager
    {
        event Action OnRewardedVideoStarted;
        void Initialize();
        bool IsAvailable(RewardedVideoAdPlacement placement);
        IPromise ShowRewardedVideo(RewardedVideoAdPlacement placement);
    }
}
