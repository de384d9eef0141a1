/*
 * Holds a campaign stage's id, deck override flag and two reward collections built from server
 * data, plus a Progress value that CampaignService changes. Reward picks which collection applies
 * according to the current progress.
 */
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Rewards;

namespace Pelsara.Mirage.Campaign
{
    public class CampaignStage
    {
        private string id;
        private Progress progress;
        private bool overrideDeck;
        private RewardCollection firstTimeReward;
        private RewardCollection repeatReward;

        public CampaignStage(CampaignStageData data, Progress progress)
        {
            id = data.id;
            this.progress = progress;
            overrideDeck = data.overrideDeck;
            firstTimeReward = new RewardCollection(data.rewardsFirstTime);
            repeatReward = new RewardCollection(data.rewardsRepeat);
        }

        public string Id
        {
            get
            {
                return id;
            }
        }

        public Progress Progress
        {
            get
            {
                return progress;
            }
            set
            {
                progress = value;
            }
        }

        public bool OverrideDeck
        {
            get
            {
                return overrideDeck;
            }
        }

        public RewardCollection FirstTimeReward
        {
            get
            {
                return firstTimeReward;
            }
        }

        public RewardCollection RepeatReward
        {
            get
            {
                return repeatReward;
            }
        }

        /// <summary>
        /// Example: while the stage is Available this returns firstTimeReward. After
        /// CompleteSelectedStage sets it to Completed, the same getter returns repeatReward.
        /// </summary>
        public RewardCollection Reward
        {
            get
            {
                if (progress == Progress.Completed)
                {
                    return repeatReward;
                }
                else
                {
                    return firstTimeReward;
                }
            }
        }
    }
}
