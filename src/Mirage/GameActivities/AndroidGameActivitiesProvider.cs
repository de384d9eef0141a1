/*
 * Google Play Games implementation of IGameActivitiesProvider. The constructor activates the
 * platform, and Login starts authentication and keeps its promise. ShowLeaderboard,
 * ShowAchievements and ReportAchievementProgress chain on that promise, so they run after sign-in.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Scripts.Utilities;
using Pelsara.Pangaea.Client.Authentication;
using Promises;

namespace Pelsara.Mirage.GameActivities {
    public class AndroidGameActivitiesProvider : IGameActivitiesProvider {
        /// <summary>
        /// Null until Login runs, and ReportAchievementProgress rejects until then.
        /// </summary>
        Promise loginPromise;

        public AndroidGameActivitiesProvider() {
            PlayGamesPlatform.DebugLogEnabled = Debug.isDebugBuild;
            PlayGamesPlatform.Activate();
        }

        public bool IsLoggedIn {
            get { return PlayGamesPlatform.Instance.IsAuthenticated(); }
        }

        public bool IsAuthenticating {
            get {
                return loginPromise != null && loginPromise.CurState == PromiseState.Pending;
            }
        }

        public void LoadAchievements(Action<IAchievement[]> onAchievementsLoaded) {
            PlayGamesPlatform.Instance.LoadAchievements(onAchievementsLoaded);
        }

        public string LeaderboardID {
            get {
                return string.Empty;
            }
        }

        public IPromise Login() {
            if(loginPromise != null) {
                // An existing promise is reused while sign-in is pending or done. Otherwise a new
                // attempt starts, for example after a failed sign-in.
                if (IsLoggedIn || IsAuthenticating) {
                    return loginPromise;
                }
            }

            loginPromise = new Promise();

            PlayGamesPlatform.Instance.localUser.Authenticate(OnAuthentication);
            return loginPromise;
        }

        void OnAuthentication(bool valid, string message) {
            // A failed sign-in is only logged. The promise is still resolved, so code chained on
            // Login continues either way.
            if (!valid) {
                Debug.LogWarning("NOT LOGGED INTO GOOGLE PLAY! Cause: " + message);
            }

            // Guards against the callback arriving after the promise has already settled.
            if (loginPromise.CurState != PromiseState.Pending) {
                Debug.LogError("LoginPromise was already resolved!");
                return;
            }

            loginPromise.Resolve();
        }

        public IPromise ShowLeaderboard() {
            return Login().Then(() => {
                PlayGamesPlatform.Instance.ShowLeaderboardUI();
            });
        }

        public IPromise ShowAchievements() {
            return Login().Then(() => {
                PlayGamesPlatform.Instance.ShowAchievementsUI();
            });
        }

        public IPromise<bool> ReportAchievementProgress(string achievementID, float progress) {
            if(string.IsNullOrEmpty(achievementID)) {
                return Promise<bool>.Rejected(new Exception("AchievementID can't be null!"));
            }

            if (loginPromise == null) {
                return Promise<bool>.Rejected(new Exception("GPGS not yet initialized"));
            }

            return loginPromise.Then(() => {
                var returnPromise = new Promise<bool>();

                // Progress arrives as a fraction and is sent as a rounded percentage; for example,
                // 0.456 becomes 45.6, which rounds to 46.
                progress = Mathf.RoundToInt(progress * 100);
                PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, successfull => {
                    returnPromise.Resolve(successfull);
                });

                return returnPromise;
            });
        }

        public string GetUserId() {
            return Social.localUser.id;
        }
        
        string IGameActivitiesProvider.GetServiceId() {
            return "android";
        }

        public string GetServiceAccessToken(LoginCredentials loginCredentials) {
            // The token is HashUtil.GetSha1HashData over the user ID, the service user ID and the
            // password, joined in that order.
            return HashUtil.GetSha1HashData(loginCredentials.userId + loginCredentials.service.serviceUserId + loginCredentials.password);
        }
    }
}
