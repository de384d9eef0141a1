/*
 * Holds a campaign group's id and its ordered stages, and tracks the group's progress as the
 * lowest Progress value among its stages. Progress starts at Completed and each added stage can
 * only lower it, so a group with no stages counts as completed.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using System.Collections.Generic;

namespace Pelsara.Mirage.Campaign
{
    public class CampaignGroup
    {
        private string id;
        private Progress progress = Progress.Completed;

        private List<CampaignStage> stages = new List<CampaignStage>();

        public CampaignGroup(CampaignGroupData data)
        {
            id = data.id;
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

        public List<CampaignStage> Stages
        {
            get
            {
                return stages;
            }
        }

        public void AddStage(CampaignStage stage)
        {
            stages.Add(stage);

            // Compares Progress by its underlying enum order and keeps the smallest value seen.
            if (progress > stage.Progress)
            {
                progress = stage.Progress;
            }
        }
    }
}
