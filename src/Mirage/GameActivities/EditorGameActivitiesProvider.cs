/*
 * Editor implementation of IGameActivitiesProvider. Login goes through Social.localUser, and the
 * leaderboard and achievement views resolve at once without showing anything. Progress reports
 * always fail with a logged warning.
 */
using Promises;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Scripts.Utilities;
using Pelsara.Pangaea.Client.Authentication;
using System;

namespace Pelsara.Mirage.GameActivities {
    public class EditorGameActivitiesProvider : IGameActivitiesProvider {
        public string LeaderboardID {
            get { return string.Empty; }
        }

        /// <summary>
        /// Always false, even after a successful Login.
        /// </summary>
        public bool IsLoggedIn{
            get { return false; }
        }

        public bool IsAuthenticating {
            get { return false; }
        }

        public IPromise Login() {
            Promise promise = new Promise();

            Social.localUser.Authenticate((bool success, string reason) => {
                if (success) {
                    promise.Resolve();

                } else {
                    promise.Reject(new Exception(reason));
                }
            });

            return promise;
        }

        public IPromise ShowLeaderboard() {
            return Promise.Resolved();
        }

        public IPromise ShowAchievements() {
            return Promise.Resolved();
        }

        public IPromise<bool> ReportAchievementProgress(string achievementID, float progress) {
            var message = "Can't report Achievement " + achievementID + " progress: " + progress + " on Editor";
            Debug.LogWarning(message);
            // Because this always rejects, AchievementData never stamps lastReportedDate in the
            // editor.
            return Promise<bool>.Rejected(new Exception(message));
        }

        public string GetUserId() {
            return Social.localUser.id;
        }

        string IGameActivitiesProvider.GetServiceId() {
            // Identifies itself with the "ios" service ID.
            return "ios";
        }

        public string GetServiceAccessToken(LoginCredentials loginCredentials) {
            return HashUtil.GetSha1HashData(loginCredentials.userId + loginCredentials.service.serviceUserId + loginCredentials.password);
        }

        /// <summary>
        /// Does nothing, so the given callback is never invoked.
        /// </summary>
        public void LoadAchievements(Action<IAchievement[]> onAchievementsLoaded) {
        }
    }
}
