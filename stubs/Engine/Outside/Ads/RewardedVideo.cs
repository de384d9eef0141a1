// Stand-in for a rewarded-video ad network's SDK: a plain network with a video ready for each
// placement it was set up with; a shown video plays for a moment (nothing is drawn) and is watched
// to the end. It gives no reward: the game reports the watch to its own server.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdNetwork
{
    /// <summary>The network's rewarded videos. Its events come on the main thread, from the frame loop.</summary>
    public static class RewardedVideo
    {
        /// <summary>How long a video plays, in seconds.</summary>
        private const float VideoLength = 2f;
        private static readonly HashSet<string> placements = new HashSet<string>();
        private static string playing;

        /// <summary>A video started playing for the placement.</summary>
        public static event Action<string> VideoStarted;

        /// <summary>The placement's video closed; true when it was watched to the end.</summary>
        public static event Action<string, bool> VideoClosed;

        public static void Initialize(IEnumerable<string> placementIds)
        {
            placements.UnionWith(placementIds);
        }

        /// <summary>One video plays at a time; otherwise each placement the network was set up with has one ready.</summary>
        public static bool IsReady(string placementId)
        {
            return playing == null && placements.Contains(placementId);
        }

        /// <summary>Plays the placement's video; with none ready it closes at once, not watched.</summary>
        public static void Show(string placementId)
        {
            if (!IsReady(placementId))
            {
                VideoClosed?.Invoke(placementId, false);
                return;
            }
            playing = placementId;
            Debug.Log("Ad network: the video for " + placementId + " plays");
            VideoStarted?.Invoke(placementId);
            VideoPlayer.Play(VideoLength);
        }

        internal static void Watched()
        {
            string placementId = playing;
            playing = null;
            Debug.Log("Ad network: the video for " + placementId + " was watched to the end");
            VideoClosed?.Invoke(placementId, true);
        }
    }

    /// <summary>Ends the playing video once its length has passed on the frame loop (unscaled, as the game may be paused).</summary>
    internal class VideoPlayer : MonoBehaviour
    {
        private static VideoPlayer instance;
        private float endsAt = -1f;

        internal static void Play(float length)
        {
            if (!instance)
            {
                var host = new GameObject("AdNetworkVideoPlayer");
                DontDestroyOnLoad(host);
                instance = host.AddComponent<VideoPlayer>();
            }
            instance.endsAt = Time.unscaledTime + length;
        }

        private void Update()
        {
            if (endsAt < 0f || Time.unscaledTime < endsAt)
                return;
            endsAt = -1f;
            RewardedVideo.Watched();
        }
    }
}
