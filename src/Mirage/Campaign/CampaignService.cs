/*
 * Builds campaign groups and stages from server startup data, tracks the selected group and stage,
 * and advances progress when a campaign or account game is won. Initialize must run before stages
 * can be selected by id. It reselects the last played stage from a PlayerPrefs id that PlayStage
 * writes and that every win or loss clears. Completing a stage marks it Completed, then either
 * makes the next stage in its group Available or, for the last stage, completes the group, and
 * finally raises OnStageCompletedEvent. The win and lose hooks are attached when the service is
 * registered.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.StateMachine.Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Campaign
{
    public class CampaignService : IOnRegister
    {
        /// <summary>
        /// Raised through Dispatch after a stage changes to Completed.
        /// </summary>
        public System.Action OnStageCompletedEvent;

        /// <summary>
        /// Stores the id of the stage being played. A stage that was started but neither won nor
        /// lost is selected again at the next Initialize.
        /// </summary>
        private const string STAGE_PREFSKEY = "MIRAGE_LASTPLAYED_STAGE";

        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<GameStateMachine> gameStateMachine;
        private ServiceReference<GameDataService> gameDataService;
        private ServiceReference<IGameService> gameService;
        private CampaignGroup selectedGroup;
        private CampaignStage selectedStage;

        private List<CampaignGroup> groups = new List<CampaignGroup>();
        private Dictionary<string, CampaignGroup> groupsById = new Dictionary<string, CampaignGroup>();

        private Dictionary<string, CampaignStage> stagesById = new Dictionary<string, CampaignStage>();

        public List<CampaignGroup> Groups
        {
            get
            {
                return groups;
            }
        }

        public CampaignGroup SelectedGroup
        {
            get
            {
                return selectedGroup;
            }
        }

        public CampaignStage SelectedStage
        {
            get
            {
                return selectedStage;
            }
        }

        void IOnRegister.OnRegister()
        {
            gameStateMachine.Reference.GetTransition<WinGameTransition>().OnStartTransitionEvent += OnWinGameTransition;
            gameStateMachine.Reference.GetTransition<LoseGameTransition>().OnStartTransitionEvent += OnLoseGameTransition;
        }

        private void OnWinGameTransition()
        {
            // Cleared on every win, so the next Initialize does not reselect the stage just
            // played.
            PlayerPrefs.SetString(STAGE_PREFSKEY, string.Empty);

            // Wins in any other game type leave campaign progress untouched.
            if (gameDataService.Reference.GameType == GameType.Campaign || gameDataService.Reference.GameType == GameType.Account)
            {
                CompleteSelectedStage();
            }
        }

        private void OnLoseGameTransition()
        {
            PlayerPrefs.SetString(STAGE_PREFSKEY, string.Empty);
        }

        public void Initialize(ServerStartupData serverData)
        {
            groups.Clear();
            groupsById.Clear();

            // Groups keep the server's order, which the default SelectedGroup and
            // TutorialCampaignFinished depend on through the first entry.
            for (int i = 0; i < serverData.CampaignConfig.groups.Length; ++i)
            {
                var groupData = serverData.CampaignConfig.groups[i];
                var validGroup = new CampaignGroup(groupData);
				
                groups.Add(validGroup);
                // Dictionary.Add throws ArgumentException if two groups share an id.
                groupsById.Add(validGroup.Id, validGroup);
            }

            stagesById.Clear();

            for (int i = 0; i < serverData.CampaignConfig.stages.Length; ++i)
            {
                var stageData = serverData.CampaignConfig.stages[i];
                // Stages are appended to their group in server order, and that order defines the
                // next stage in CompleteSelectedStage. Find returns null when no group has a
                // matching id.
                var currentCampaignGroup = groups.Find((c => c.Id == stageData.group));
                // The user's stored value for this stage id is cast directly to Progress.
                var currentProgress = (Progress)serverData.UserCampaign[stageData.id];
                var currentCampaignStage = new CampaignStage(stageData, currentProgress);

                currentCampaignGroup.AddStage(currentCampaignStage);
                stagesById.Add(stageData.id, currentCampaignStage);
            }

            // FirstOrDefault gives null when the config has no groups.
            selectedGroup = groups.FirstOrDefault();
            selectedStage = null;
            // An empty or unknown saved id leaves selectedStage null, because the string overload
            // ignores ids that are not in stagesById.
            SelectStage(PlayerPrefs.GetString(STAGE_PREFSKEY, string.Empty));
        }

        public void SelectGroup(CampaignGroup group)
        {
            selectedGroup = group;
        }

        public void SelectGroup(string id)
        {
            selectedGroup = groupsById[id];
        }

        public void SelectStage(CampaignStage stage)
        {
            selectedStage = stage;
        }

        public void SelectStage(string id)
        {
            // An unknown id is ignored rather than throwing, and the current selection stays as it
            // was.
            if (!stagesById.ContainsKey(id))
            {
                return;
            }

            SelectStage(stagesById[id]);
        }

        public void CompleteSelectedStage()
        {
            // Returning early for a stage that is already Completed means a repeat win neither
            // unlocks anything nor raises the event.
            if (selectedStage == null || selectedStage.Progress == Progress.Completed)
                return;

            selectedStage.Progress = Progress.Completed;

            CampaignGroup currentCampaignGroup = null;
            // The loop does not break, so if several groups contained the stage, the last one
            // would be used.
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Stages.Contains(selectedStage))
                {
                    currentCampaignGroup = groups[i];
                }
            }

            // Example: completing the stage at index 1 of a three-stage group gives 2, so stage 2
            // becomes Available. Completing index 2 gives 3, which equals the count, so the group
            // is marked Completed instead.
            var selectedStageIndex = currentCampaignGroup.Stages.IndexOf(selectedStage) + 1;

            if (selectedStageIndex < currentCampaignGroup.Stages.Count)
            {
                currentCampaignGroup.Stages[selectedStageIndex].Progress = Progress.Available;
            }
            else
            {
                currentCampaignGroup.Progress = Progress.Completed;
            }

            OnStageCompletedEvent.Dispatch();
        }

        public CampaignGroup GetGroupByID(string targetID)
        {
            CampaignGroup targetGroup;
            // TryGetValue leaves the out value null for an unknown id, so callers get null rather
            // than an exception.
            groupsById.TryGetValue(targetID, out targetGroup);
            
            return targetGroup;
        }

        public CampaignStage GetStageByID(string targetID)
        {
            CampaignStage targetStage;
            stagesById.TryGetValue(targetID, out targetStage);

            return targetStage;
        }

        /// <summary>
        /// Whenever groups exist, recomputes the flag from the first group's progress and stores
        /// it. Otherwise it returns the stored value, defaulting to false.
        /// </summary>
        public bool TutorialCampaignFinished()
        {
            if (!groups.IsEmpty())
            {
                DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.TutorialCompleted, groups[0].Progress == Progress.Completed);
            }
           
            return DataStorage<AnalyticsDataKey>.GetData(AnalyticsDataKey.TutorialCompleted, false);          
        }

        /// <summary>
        /// Sets the game type and selects the stage before the game starts. Saving the id lets
        /// Initialize reselect the stage if the game never reaches a win or loss.
        /// </summary>
        public void PlayStage(CampaignStage campaignStage)
        {
            gameDataService.Reference.GameType = GameType.Campaign;
            SelectStage(campaignStage);
            PlayerPrefs.SetString(STAGE_PREFSKEY, campaignStage.Id);
            gameService.Reference.StartSingleplayer();
        }
    }
}
