/*
 * Shows the player's quest list, and when the quest reset time runs out it asks the quest service
 * to refresh. Populate fills the layout from the ordered quest data and decides which visualizer
 * shows the countdown. It runs on show and again each time the quest service raises
 * QuestDataUpdated. Update polls the reset timespan every frame, and the isRefreshing flag keeps
 * only one refresh running at a time. The reward listener callback is added in OnWindowShow and
 * removed in OnWindowHide, so rewards pop up only while the window is visible.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.TweakPanel;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets;
using Pelsara.Mirage.UI.Widgets.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    [TweakableClass("General")]
    public class QuestWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnWindowHide, IOnBackButtonPressed
    {
        ServiceReference<QuestService> questService = new ServiceReference<QuestService>();

        ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();

        [SerializeField]
        private LayoutGroup questLayout;

        [SerializeField]
        private GameObject questUI;

        [SerializeField]
        private Text timerText;

        [SerializeField]
        private TextButtonSubPrefab backButton;

        [SerializeField, Tooltip("IDs that should prevent the timer from showing")]
        private string[] timerFilterIDs;

        private TimeSpan resetTimer;

        /// <summary>
        /// True from the moment a refresh starts until its promise settles, either way. Without it,
        /// Update would start a new refresh on every frame while the timespan stays at or below
        /// zero.
        /// </summary>
        private bool isRefreshing;

        public void OnWindowInitialized(Window window)
        {
            // The quest count is updated before going to the main menu. OnBackButtonPressed
            // invokes this same listener, so both ways out behave alike.
            backButton.Instance.Button.onClick.AddListener(delegate()
            {
                this.questService.Reference.UpdateLocalQuestCount();
                this.windowService.Reference.Open(WindowID.MainMenuWindow);
            });
            questService.Reference.QuestDataUpdated += this.OnDataUpdated;
        }

        public void OnWindowShow()
        {
            Populate();
            // Hidden on show; in debug builds Update turns it back on while time remains.
            timerText.gameObject.SetActive(false);
            multiplayerService.Reference.GetListener<QuestRewardListener>().AddCallback(OnReceiveRewards);
            questService.Reference.UpdateLocalQuestCount();
        }

        void OnReceiveRewards(UserDataUpdate obj)
        {
            Pelsara.Mirage.UI.Windows.RewardDisplay.ProgressReward reward = new Pelsara.Mirage.UI.Windows.RewardDisplay.ProgressReward(obj.Rewards);
            reward.Show();
        }

        public void OnWindowHide()
        {
            multiplayerService.Reference.GetListener<QuestRewardListener>().RemoveCallback(OnReceiveRewards);
        }

        private void Populate()
        {
            // Visualizers come back in the order given by GetOrderedQuests, so the timer scan
            // below follows that same order.
            List<QuestVisualizer> quests = questLayout.Populate<QuestData, QuestVisualizer>(questService.Reference.GetOrderedQuests(), questUI);
            resetTimer = questService.Reference.GetResetTimespan();

            // The scan stops at the first quest that decides the timer. Example: [A not granted
            // and not filtered, B granted] skips A and calls ShowTimer on B. If A's title were in
            // timerFilterIDs instead, the scan would return at A and no timer would be shown.
            for (int i = 0; i < quests.Count; i++)
            {
                if (quests[i].Item != null && !quests[i].Item.Granted && timerFilterIDs.Contains(quests[i].Item.Title))
                    return;
                // A visualizer with no item counts like a granted quest and gets the timer.
                if (quests[i].Item == null || quests[i].Item.Granted)
                {
                    quests[i].ShowTimer();
                    return;
                }
            }
        }

        private void OnDataUpdated()
        {
            Populate();
        }

        private void Update()
        {
            resetTimer = questService.Reference.GetResetTimespan();
            if (Debug.isDebugBuild)
            {
                // Only debug builds show the countdown text. Hours, minutes and seconds are each
                // padded to two digits, so 1h 5m 9s reads 01:05:09.
                timerText.gameObject.SetActive(resetTimer.TotalSeconds > 0);
                timerText.text = string.Format("Quest refresh: {0:00}:{1:00}:{2:00}", resetTimer.Hours, resetTimer.Minutes, resetTimer.Seconds);
            }
            if (resetTimer.TotalSeconds <= 0 && !isRefreshing)
            {
                isRefreshing = true;
                // The Catch clears the flag and rethrows, and the Then clears it on success.
                // Either way a later frame can start another refresh.
                StatusWindow.Show(questService.Reference.RefreshQuests().Catch(ex => { isRefreshing = false; throw ex; }).Then(_ => isRefreshing = false));
            }
        }

        [TweakAction]
        public void FakeRewardQuest0()
        {
            var questData = questService.Reference.QuestData.FirstOrDefault();
            var rewardGUI = new Pelsara.Mirage.UI.Windows.RewardDisplay.ProgressReward(questData.Rewards);
            rewardGUI.Show();
        }

        public void OnBackButtonPressed()
        {
            // Routes the device back button through the on-screen back button's listener.
            backButton.Instance.Button.onClick.Invoke();
        }
    }
}
