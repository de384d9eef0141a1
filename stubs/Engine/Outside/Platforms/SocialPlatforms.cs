// Stand-in for Unity's SocialPlatforms and Google Play Games: the local user signs in offline, Google Play never does.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
        void ReportProgress(Action<bool> callback);
    }

    public interface ILocalUser
    {
        string id { get; }
        void Authenticate(Action<bool, string> callback);
    }

    /// <summary>A user of one platform; the callback runs at once with the platform's answer.</summary>
    internal sealed class PlatformUser : ILocalUser
    {
        private readonly bool signsIn;

        internal PlatformUser(bool signsIn)
        {
            this.signsIn = signsIn;
        }

        public string id { get { return "0"; } }

        public void Authenticate(Action<bool, string> callback)
        {
            callback(signsIn, signsIn ? string.Empty : "Not signed in");
        }
    }
}

namespace UnityEngine
{
    /// <summary>The default, local social platform: its user authenticates offline.</summary>
    public static class Social
    {
        public static ILocalUser localUser { get; } = new PlatformUser(true);
    }
}

namespace GooglePlayGames
{
    /// <summary>Google Play Games with no account: sign-in fails and nothing is reported.</summary>
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public ILocalUser localUser { get; } = new PlatformUser(false);

        public bool IsAuthenticated()
        {
            return false;
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new IAchievement[0]);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback(false);
        }

        public void ShowAchievementsUI()
        {
        }

        public void ShowLeaderboardUI()
        {
        }
    }
}
