using System;
using System.Collections.Generic;
using Promises;

namespace Pelsara.Mirage.Ads.RewardVideo
{
    /// <summary>
    /// Rewarded videos through the ad network: a placement's video is available while the network
    /// has one ready for it; a shown video resolves once it was watched to the end, and is rejected
    /// with an AdUnavailabilityReason otherwise. The network gives no reward: the caller reports the
    /// watch to the server, which grants it.
    /// </summary>
    public class RewardedVideoManager : IRewardedVideoManager
    {
        private readonly Dictionary<string, Promise> shownVideos = new Dictionary<string, Promise>();
        private bool initialized;

        public event Action OnRewardedVideoStarted;

        /// <summary>
        /// Called on every connection; the network is set up once, with every placement.
        /// </summary>
        public void Initialize()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;
            AdNetwork.RewardedVideo.VideoStarted += placementId => OnRewardedVideoStarted?.Invoke();
            AdNetwork.RewardedVideo.VideoClosed += OnVideoClosed;
            AdNetwork.RewardedVideo.Initialize(Enum.GetNames(typeof(RewardedVideoAdPlacement)));
        }

        public bool IsAvailable(RewardedVideoAdPlacement placement)
        {
            return initialized && AdNetwork.RewardedVideo.IsReady(placement.ToString());
        }

        public IPromise ShowRewardedVideo(RewardedVideoAdPlacement placement)
        {
            if (!initialized)
            {
                return Promise.Rejected(Unavailable(AdUnavailabilityReason.NoAdNetwork));
            }

            if (!IsAvailable(placement))
            {
                return Promise.Rejected(Unavailable(AdUnavailabilityReason.NoVideoAvailable));
            }

            var shown = new Promise();
            shownVideos[placement.ToString()] = shown;
            AdNetwork.RewardedVideo.Show(placement.ToString());
            return shown;
        }

        private void OnVideoClosed(string placementId, bool watchedToEnd)
        {
            Promise shown;
            if (!shownVideos.TryGetValue(placementId, out shown))
            {
                return;
            }

            shownVideos.Remove(placementId);
            if (watchedToEnd)
            {
                shown.Resolve();
            }
            else
            {
                shown.Reject(Unavailable(AdUnavailabilityReason.NotWatchedToEnd));
            }
        }

        private static Exception Unavailable(AdUnavailabilityReason reason)
        {
            return new InvalidOperationException(reason.ToString());
        }
    }
}
