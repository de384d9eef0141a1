/*
 * Carries one quest's progress, id, cancel flag and rewards-granted flag as read-only values, plus
 * a reset time that can be set after construction.
 */
using System;

namespace Pelsara.Mirage.Multiplayer
{
	public class QuestDataUpdate
	{
        private string questId;
        private int questProgress;
        private bool canCancel;
        private bool grantedRewards;
        private DateTime resetTime;

        public string QuestId { get { return this.questId; } }
        public int QuestProgress { get { return this.questProgress; } }
        public bool CanCancel { get { return this.canCancel; } }
        public bool GrantedRewards { get { return this.grantedRewards; } }
        /// <summary>
        /// Stays at default(DateTime) unless set. QuestRefreshListener sets it from the quest reset
        /// timer.
        /// </summary>
        public DateTime ResetTime { get { return this.resetTime; } set { this.resetTime = value; } }

        /// <summary>
        /// Only progress is required. The id defaults to an empty string and both flags default to
        /// false.
        /// </summary>
        public QuestDataUpdate(int questProgress, string questId = "", bool canCancel = false, bool rewardsGranted = false)
        {
            this.questProgress = questProgress;
            this.questId = questId;
            this.canCancel = canCancel;
            this.grantedRewards = rewardsGranted;
        }
    }
}
