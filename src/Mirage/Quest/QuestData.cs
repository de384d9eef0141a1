/*
 * Combines a quest's static config with the user's saved state into one object. The config
 * supplies the title, objective, target amount, type flags and rewards, which are wrapped in a
 * RewardCollection. The user data supplies progress, whether rewards were granted, and whether the
 * quest can be cancelled.
 */
using System;
using Pelsara.Mirage.Rewards;
using UnityEngine;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Quest
{
    public class QuestData
    {
        private string title;
        private string description;
        private int target;
        private int progress;
        private bool granted;
        private bool canCancel;
        /// <summary>
        /// The constructor does not set this, so it stays at default(DateTime) until ResetTime is
        /// assigned.
        /// </summary>
        private DateTime resetTime;
        private bool isHeroic;
        private bool isUnique;

        private RewardCollection rewards;

        public QuestData(QuestConfigData config, QuestUserData userData)
        {
            // Title holds the config's id, not its objective text.
            title = config.id;
            description = config.objective;
            target = config.amount;
            isHeroic = config.type == QuestType.HEROIC;
            isUnique = config.type == QuestType.UNIQUE;

            // Progress is clamped to the target, so progress 12 with an amount of 10 gives 10. The
            // Progress setter does not clamp.
            progress = Mathf.Min(userData.progress, config.amount);
            granted = userData.rewardsGranted;
            canCancel = userData.canCancel;

            rewards = new RewardCollection(config.rewards);
        }

        public string Title { get { return title; } }
        public string Description { get { return description; } }
        public int Target { get { return target; } }

        public int Progress { get { return progress; } set { progress = value; } }
        public bool Granted { get { return granted; } set { granted = value; } }
        public bool CanCancel { get { return canCancel; } set { canCancel = value; } }
        public DateTime ResetTime { get { return resetTime; } set { resetTime = value; } }
        public bool IsHeroic { get { return isHeroic; } set { isHeroic = value; } }
        public bool IsUnique { get { return isUnique; } set { isUnique = value; } }

        public RewardCollection Rewards { get { return rewards; } }
    }
}
