using Pelsara.Pangaea.Client.Authentication;
using Promises;

namespace Pelsara.Mirage.GameActivities
{
    /// <summary>
    /// The platform's game service (sign-in, leaderboards, achievements) and the credentials it
    /// gives for logging in to the game server.
    /// </summary>
    public interface IGameActivitiesProvider
    {
        bool IsLoggedIn { get; }
        bool IsAuthenticating { get; }
        IPromise Login();
        IPromise ShowLeaderboard();
        IPromise ShowAchievements();
        IPromise<bool> ReportAchievementProgress(string achievementID, float progress);
        string GetUserId();
        string GetServiceId();
        string GetServiceAccessToken(LoginCredentials loginCredentials);
    }
}
