/*
 * Serializable progress record for one achievement, implementing Unity's IAchievement over private
 * fields that the serializer stores. ReportProgress sends id and percentCompleted through a
 * provider shared by all instances, and stamps lastReportedDate when the report succeeds.
 */
using System;
using Pelsara.Framework.External;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.GameActivities {
    [Serializable]
    public class AchievementData : IAchievement {
        [SerializeField]
        private int internalCount;
        [SerializeField]
        private string internalID;
        [SerializeField]
        private double internalPercentCompleted;
        [SerializeField]
        private bool internalComplete;
        [SerializeField]
        private bool internalHidden;
        [SerializeField]
        private DateTime internalLastReportedDate;

        public int Count {
            get { return internalCount; }
            set { internalCount = value; }
        }

        public string id {
            get { return internalID; }
            set { internalID = value; }
        }

        /// <summary>
        /// Held as a fraction from 0 to 1, since CountableAchievement sets it to value over target.
        /// The Android provider scales it by 100 when reporting.
        /// </summary>
        public double percentCompleted {
            get { return internalPercentCompleted; }
            set { internalPercentCompleted = value; }
        }

        public bool completed {
            get { return internalComplete; }
            private set { internalComplete = value; }
        }

        public bool hidden {
            get { return internalHidden; }
            private set { internalHidden = value; }
        }

        public DateTime lastReportedDate {
            get { return internalLastReportedDate; }
            set { internalLastReportedDate = value; }
        }

        /// <summary>
        /// Only id comes from the argument. Count, hidden and lastReportedDate keep their default
        /// values.
        /// </summary>
        public AchievementData(string achievementID) {
            id = achievementID;
            percentCompleted = 0;
            completed = false;
        }

        /// <summary>
        /// Static, so every achievement reports through the same registered provider.
        /// </summary>
        static ServiceReference<IGameActivitiesProvider> gameActivitiesProvider = new ServiceReference<IGameActivitiesProvider>();

        public void ReportProgress(Action<bool> callback) {
            // percentCompleted is narrowed to float for the provider call. When the promise
            // resolves, lastReportedDate is set only on success, and the callback gets the outcome
            // either way.
            gameActivitiesProvider.Reference.ReportAchievementProgress(id, (float)percentCompleted).Then(successfull => {
                if (successfull) {
                    lastReportedDate = DateTime.Now;
                }

                callback.Dispatch(successfull);
            });
        }
    }
}
