/*
 * Runs a one-time in-game feedback prompt. After a won game, when the main menu next appears, it
 * asks whether the player likes the game and branches to a store rating page, a support window, or
 * closing. OnGameSceneStart decides eligibility from GeneralConfig and FeedbackController and, if
 * the player is eligible, chains one-shot event handlers from the win transition to the main menu
 * show. Each step of the dialogue goes through ShowPopup, which reuses a growing set of TextButton
 * instances under buttonRoot.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.TweakPanel;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Native.CrossPlatform;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Widgets.Buttons;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


namespace Pelsara.Mirage.UI.Windows.Feedback
{
    [TweakableClass("General")]
    public class FeedbackWindow : Window, IOnGameSceneStart
    {
        #region Local variables

        private readonly ServiceReference<GameStateMachine> gameStateMachine;
        private readonly ServiceReference<GameDataService> gameDataService;
        private readonly ServiceReference<ITweakPanelService> tweakPanelService;
        private readonly ServiceReference<ILocalizationService> localization;

        private FeedbackController feedbackController;
        /// <summary>
        /// Obtained once when the window object is constructed and used only to open the support
        /// window.
        /// </summary>
        private KongregateAPI kongregate = KongregateAPI.GetAPI();

        private List<TextButton> buttons = new List<TextButton>();

        [SerializeField] private TextMeshProUGUI textField;
        [SerializeField] private TextButton buttonPrefab;
        [SerializeField] private Transform buttonRoot;
        #endregion

        #region Interface methods

        
        public void OnGameSceneStart()
        {
            #region Tweakpanel Integration
            if (Debug.isDebugBuild)
            {
                tweakPanelService.Reference.RegisterTweakableObject(this);
            }
            #endregion

            feedbackController = new FeedbackController();

            bool isActive;
            bool hasFeedbackActiveKey = GeneralConfig.GetFeedbackActive(out isActive);
            // When GetFeedbackActive reports no configured value, the prompt counts as active and
            // defaults of 3 active days over a 7 day period are used. Otherwise all three values
            // come from GeneralConfig.
            isActive = !hasFeedbackActiveKey ? true : isActive;

            int days = !hasFeedbackActiveKey ? 3 : GeneralConfig.GetFeedbackActiveDaysNeeded();
            int period = !hasFeedbackActiveKey ? 7 : GeneralConfig.GetFeedbackCheckPeriodDays();
            
            bool showFeedbackMessage = isActive && feedbackController.ShouldAskFeedback(days, period);

            if (showFeedbackMessage)
            {
                // Removing before adding keeps a single subscription if the scene start runs more
                // than once.
                gameStateMachine.Reference.GetTransition<WinGameTransition>().OnStartTransitionEvent -= OnWinGameTransition;
                gameStateMachine.Reference.GetTransition<WinGameTransition>().OnStartTransitionEvent += OnWinGameTransition;
            }
        }

        void OnWinGameTransition()
        {
            // Each handler unsubscribes itself first, so the chain fires once: the win transition,
            // then the next main menu show.
            gameStateMachine.Reference.GetTransition<WinGameTransition>().OnStartTransitionEvent -= OnWinGameTransition;
            windowService.Reference.GetWindow(WindowID.MainMenuWindow).OnShowEvent -= OnShowMainMenuEvent;
            windowService.Reference.GetWindow(WindowID.MainMenuWindow).OnShowEvent += OnShowMainMenuEvent;
        }

        void OnShowMainMenuEvent(IWindow window)
        {
            windowService.Reference.GetWindow(WindowID.MainMenuWindow).OnShowEvent -= OnShowMainMenuEvent;
            StartFeedbackSequence();
            // Marks the player as asked straight after the first popup opens, so ShouldAskFeedback
            // returns false from then on whichever answer is picked.
            feedbackController.AskedForReview();
        }

        #endregion

        #region Private methods

        [TweakAction]
        private void StartFeedbackSequence()
        {
            windowService.Reference.Open(ID);
            ShowPopup("feedback_start", new ButtonData("feedback_yes", null, OpenLikeQuestion),
                new ButtonData("feedback_notreally", null, OpenDislikeQuestion));
        }

        void OpenLikeQuestion()
        {

            ShowPopup("feedback_yesresponse", new ButtonData("feedback_agreerating", null, OpenStoreRatingPage),
                new ButtonData("feedback_norating", null, ClosePopup));
        }

        void OpenDislikeQuestion()
        {
            ShowPopup("feedback_noresponse", new ButtonData("feedback_leavefeedback", null, OpenEmailPopup),
                new ButtonData("feedback_rate", null, OpenStoreRatingPage),
                new ButtonData("generic_cancel", null, ClosePopup));
        }

        void OpenStoreRatingPage()
        {
            StorePage.OpenReviewPage();
            Close();
        }

        void OpenEmailPopup()
        {
            kongregate.Mobile.OpenKongregateWindow("support");
            Close();
        }

        void ClosePopup()
        {
            Close();
        }

        /// <summary>
        /// Method that handles showing the popups.
        /// </summary>
        void ShowPopup(string text, params ButtonData[] buttonData)
        {
            // The text argument is a localization key, resolved here.
            textField.text = localization.Reference.GetString(text);
            ResetButtons();

            // Buttons are reused by index, and new ones are instantiated only past the current
            // count. The two-button start popup creates two and the three-button dislike popup
            // adds a third. A later two-button popup leaves the third hidden by ResetButtons.
            for (int i = 0; i < buttonData.Length; i++)
            {
                TextButton button;
                //if the button hasn't been instantiated, do it now
                if (i >= buttons.Count)
                {
                    button = Instantiate(buttonPrefab);
                    buttons.Add(button);
                    button.transform.SetParent(buttonRoot, false);
                }
                else
                {
                    button = buttons[i];
                }

                button.SetData(buttonData[i]);
                button.gameObject.SetActive(true);
            }
        }

        void ResetButtons()
        {
            // Clears and hides every pooled button, so only the ones ShowPopup fills again are
            // visible.
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].ResetData();
                buttons[i].gameObject.SetActive(false);
            }
        }

        #endregion
    }
}
