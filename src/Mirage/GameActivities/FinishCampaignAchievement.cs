/*
 * Tracks what fraction of a configured list of campaign stages is completed. Once CampaignService
 * exists, it subscribes to stage completion and also recomputes immediately, passing the ratio to
 * SetProgress, which reports and saves it.
 */
using Pelsara.Mirage.Campaign;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Mirage.GameActivities {
    public class FinishCampaignAchievement : CountableAchievement {
        [SerializeField] private string[] levelIds;
        private ServiceReference<CampaignService> campaignService;

        int completed;
        int total;

        public override void Initialize() {
            base.Initialize();
            Service<CampaignService>.WaitForInstance(OnCampaignServiceServiceReady);
        }

        private void OnCampaignServiceServiceReady(CampaignService instance) {
            campaignService.Reference.OnStageCompletedEvent += OnStageCompleted;
            OnStageCompleted();
        }

        private void OnStageCompleted() {
            // The total is the configured count, so a stage ID that can't be found still counts
            // against progress. For example, 4 IDs with one missing and 2 completed give 2/4 =
            // 0.5.
            total = levelIds.Length;
            completed = 0;

            for (int i = 0; i < levelIds.Length; i++) {
                var id = levelIds[i];
                var stage = campaignService.Reference.GetStageByID(id);
                if (stage == null) {
                    Debug.LogWarning("Can't found stage with id: " + id);
                    continue;
                }

                if (stage.Progress == Progress.Completed) {
                    completed++;
                }
            }

            SetProgress(completed / (float)total);
        }
    }
}
