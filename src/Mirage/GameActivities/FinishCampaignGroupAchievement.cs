/*
 * Tracks the share of completed stages across configured campaign groups. It recomputes whenever
 * CampaignService reports a stage completion, and once as soon as the service is ready.
 */
using UnityEngine;
using Pelsara.Mirage.Campaign;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.GameActivities {
    public class FinishCampaignGroupAchievement : CountableAchievement {
        [SerializeField] private string[] groupIds;
        private ServiceReference<CampaignService> campaignService;

        int completed;
        int total;

        public override void Initialize() {
            base.Initialize();
            Service<CampaignService>.WaitForInstance(OnCampaignServiceServiceReady);
        }

        private void OnCampaignServiceServiceReady(CampaignService instance) {
            instance.OnStageCompletedEvent += OnStageCompleted;
            OnStageCompleted();
        }

        private void OnStageCompleted() {
            total = 0;
            completed = 0;

            for (int i = 0; i < groupIds.Length; i++) {
                var id = groupIds[i];
                var group = campaignService.Reference.GetGroupByID(id);
                if (group == null) {
                    Debug.LogWarning("Can't found stage with id: " + id);
                    continue;
                }

                // Only groups that are found add to the total, so a missing group counts neither
                // for nor against progress.
                total += group.Stages.Count;

                // A completed group counts all its stages without checking each one. For example,
                // group A with 3 stages completed and group B with 1 of 4 done give 4/7, about
                // 0.57.
                if (group.Progress == Progress.Completed) {
                    completed += group.Stages.Count;
                    continue;
                }

                for (int j = 0; j < group.Stages.Count; j++) {
                    var stage = group.Stages[j];
                    if (stage.Progress == Progress.Completed) {
                        completed++;
                    }
                }
            }

            SetProgress(completed / (float)total);
        }
    }
}
