/*
 * Persistent service that decides what the player sees when the game scene starts: the tutorial
 * campaign, the main menu, or a prompt to resume a match the server reported as active. Initialize
 * stores that match id from startup data and must run before OnGameSceneStart for a resume to be
 * offered. Opening the main menu requests player game info. Once that info arrives, queued gifts
 * and pending store purchases are shown one at a time before the gameplay buttons are re-enabled.
 * After that, friend updates stay on only while the main menu or friends window is showing.
 */
using System.Collections;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.MainMenu;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using Pelsara.Mirage.UI.Windows.Tutorial;
using UnityEngine;

namespace Pelsara.Mirage.GameFlow
{
    public class GameFlowManager : MonoBehaviour, IOnGameSceneStart
    {
        private readonly ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
        private readonly ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();
        private readonly ServiceReference<CampaignService> campaignService = new ServiceReference<CampaignService>();
        private readonly ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
        private readonly ServiceReference<GameStateMachine> gameStateMachine = new ServiceReference<GameStateMachine>();
        private readonly ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
        private readonly ServiceReference<FriendsService> friends = new ServiceReference<FriendsService>();
        private readonly ServiceReference<IWindowService> windowManager = new ServiceReference<IWindowService>();
        private readonly ServiceReference<IStoreService> storeService = new ServiceReference<IStoreService>();
        /// <summary>
        /// Match the server reported as in progress at startup. It is cleared once the match is
        /// resumed or its rewards arrive.
        /// </summary>
        private string activeMatchId;
        /// <summary>
        /// Keeps the first campaign stage from being auto-started more than once per session.
        /// </summary>
        private bool firstStagePlayedThisSession;
        /// <summary>
        /// Last main menu or friends window seen by UpdateFriendAvailability.
        /// </summary>
        private IWindow currentWindow;

        private readonly LocalizationKey continueGameMessage = new LocalizationKey("continue_active_game_message");

        private void Awake()
        {
            // Survives scene loads, so the stored match id and the session flag outlive scene
            // changes.
            DontDestroyOnLoad(gameObject);

            Service<GameFlowManager>.Register(this);
        }

        public void OnGameSceneStart()
        {
            // An active match is offered only once the tutorial campaign is finished. Otherwise
            // the stored id is left as it is and normal navigation runs.
            if (string.IsNullOrEmpty(activeMatchId) || !campaignService.Reference.TutorialCampaignFinished())
            {
                OpenMainMenuOrCampaign();
            }
            else
            {
                ResumeActiveGame();
            }
        }

        public void Initialize(ServerStartupData serverStartupData)
        {
            activeMatchId = serverStartupData.ActiveMatchID;
        }

        private void ResumeActiveGame()
        {
            // Declared before assignment so each lambda can remove both itself and the other one;
            // whichever server message arrives first disarms both.
            System.Action<MatchEndData> matchRewardListener = null;
            System.Action<MatchStartData> matchResumeListener = null;

            matchRewardListener = (matchEndData) =>
            {
                multiplayerService.Reference.GetListener<MatchRewardListener>().RemoveCallback(matchRewardListener);
                multiplayerService.Reference.GetListener<MatchResumeListener>().RemoveCallback(matchResumeListener);

                // The match is over, so client-side match data and the stored id are dropped
                // before the results are shown.
                ClientModel.ClearAll();
                activeMatchId = null;

                UserDataUpdate userDataUpdate = matchEndData.UserDataUpdate;

                // The outcome sets both flags: a win passes (true, false) and a loss passes
                // (false, true).
                ProgressReward progressReward = new ProgressReward(userDataUpdate, matchEndData.DidWin, !matchEndData.DidWin);
                progressReward.SetReturnToPreviousScreen(false);
                progressReward.Show().Then(() =>
                {
                    // Gameplay is reset only when it is the current state, and then the player is
                    // routed to the menu or the campaign.
                    if (gameStateMachine.Reference.GetState<GameplayState>().IsCurrentState)
                    {
                        gameStateMachine.Reference.DoTransition<ResetGameTransition>();
                    }

                    OpenMainMenuOrCampaign();
                });
            };

            matchResumeListener = (matchStartData) =>
            {
                multiplayerService.Reference.GetListener<MatchRewardListener>().RemoveCallback(matchRewardListener);
                multiplayerService.Reference.GetListener<MatchResumeListener>().RemoveCallback(matchResumeListener);

                activeMatchId = null;
                // The server agreed to resume, so the match restarts from its start data.
                gameService.Reference.StartGame(matchStartData);
            };

            multiplayerService.Reference.GetListener<MatchRewardListener>().AddCallback(matchRewardListener);
            multiplayerService.Reference.GetListener<MatchResumeListener>().AddCallback(matchResumeListener);

            // Both buttons read activeMatchId when pressed, not when built, and the server's reply
            // then reaches one of the listeners above.
            ButtonData concedeButtonData = new ButtonData("gameplay_concede", null, () => multiplayerService.Reference.SendForfeit(activeMatchId));
            ButtonData continueButtonData = new ButtonData("generic_continue", null, () => multiplayerService.Reference.SendResume(activeMatchId));

            InfoPopupWindow.Show("CONTINUE", continueGameMessage.Localize(), continueButtonData, concedeButtonData);
        }

        public void OpenMainMenuOrCampaign()
        {
            if (campaignService.Reference.TutorialCampaignFinished())
            {
                OpenMainMenu();
            }
            else
            {
                OpenCampaign();
            }
        }

        private void OpenMainMenu()
        {
            MainMenuWindow mainMenuWindow = windowService.Reference.GetWindow<MainMenuWindow>();
            // The gameplay buttons stay disabled, and the friend handler stays off, until
            // ShowRewardsInSequence finishes.
            mainMenuWindow.SetGameplayButtonsEnabled(false);
            windowService.Reference.OnShowWindowEvent -= UpdateFriendAvailability;
            DoPlayerGameInfoRequest();

            MainMenuWindow menu = windowService.Reference.GetWindow<MainMenuWindow>();
            // A menu that is already shown is refreshed with Display instead of being opened
            // again.
            if (menu.State == WindowState.Shown)
            {
                menu.Display();
            }
            else
            {
                menu.Open();
            }
        }

        private void DoPlayerGameInfoRequest()
        {
            // The one-shot listener is registered before the request is sent, so the reply cannot
            // arrive before anything is listening.
            multiplayerService.Reference.ListenOnce<ReceivePlayerGameInfoListener, PlayerGameInfoData>().Then(data =>
            {
                Routine.Start(ShowRewardsInSequence(data));
            });

            multiplayerService.Reference.SendPlayerGameInfoRequest();
        }

        private IEnumerator ShowRewardsInSequence(PlayerGameInfoData data)
        {
            MainMenuWindow mainMenuWindow = windowService.Reference.GetWindow<MainMenuWindow>();
            // Rewards wait until the main menu has focus and no window or season tutorial is
            // selected, polling once per frame.
            yield return mainMenuWindow.WaitForFocus();
            TutorialWindow tutorialWindow = windowManager.Reference.GetWindow<TutorialWindow>();
            while ((tutorialWindow.SelectedTutorial is WindowTutorial || tutorialWindow.SelectedTutorial is SeasonTutorial) && tutorialWindow.SelectedTutorial != null)
            {
                yield return null;
            }

            var gifts = data.Gifts.ToList();

            // Each gift's popup accept button shows its reward. The loop polls every frame until
            // that reward closes, then reopens the main menu before the next gift.
            for (int i = 0; i < gifts.Count; i++)
            {
                bool rewardsShowing = true;

                ProgressReward progressReward = new ProgressReward(gifts[i].Rewards, false, false);
                progressReward.SetReturnToPreviousScreen(false);

                string buttonLabel = "generic_accept";
                ButtonData button = new ButtonData(buttonLabel, null, delegate {
                    progressReward.Show().Then(() => rewardsShowing = false);
                });

                string defaultMessage = localization.Reference.GetString("default_reward_queue_message");
                // Uses the gift's context as the localization key and passes the default reward
                // queue message as the fallback.
                string message = localization.Reference.GetString(gifts[i].Context, defaultMessage);
                InfoPopupWindow.Show(string.Empty, message, button);

                while (rewardsShowing)
                {
                    yield return null;
                }

                windowService.Reference.Open(mainMenuWindow);
            }

            ShopWindow shopWindow = windowService.Reference.GetWindow<ShopWindow>();
            // Purchases queued on the shop window are drained the same way, but their rewards show
            // at once without a popup.
            while (shopWindow.PendingStoreitemData.Count > 0)
            {
                ReceiveStoreItemData item = shopWindow.PendingStoreitemData.Dequeue();

                bool rewardsShowing = true;

                ProgressReward progressReward = new ProgressReward(item.userDataUpdate.Rewards);
                progressReward.SetReturnToPreviousScreen(false);
                progressReward.Show().Then(() => rewardsShowing = false);

                while (rewardsShowing)
                {
                    yield return null;
                }

                windowService.Reference.Open(mainMenuWindow);
            }

            // Removing before adding keeps the handler subscribed only once, even if this sequence
            // runs again.
            windowService.Reference.OnShowWindowEvent -= UpdateFriendAvailability;
            windowService.Reference.OnShowWindowEvent += UpdateFriendAvailability;
            // Runs once for the main menu because it is already showing and no show event will
            // fire for it.
            UpdateFriendAvailability(mainMenuWindow);
            mainMenuWindow.SetGameplayButtonsEnabled(true);
        }

        private void UpdateFriendAvailability(IWindow window)
        {
            // Friend updates are on while the main menu or friends window is shown. Showing some
            // other window turns them off only once the last such window is hidden; a popup over a
            // still-shown main menu leaves them on.
            var validWindows = new System.Collections.Generic.List<WindowID>
            {
                WindowID.MainMenuWindow,
                WindowID.FriendsWindow
            };

            var contains = validWindows.Contains(window.ID);

            if (!contains && friends.Reference.AreFriendUpdatesEnabled && currentWindow.State == WindowState.Hidden)
            {
                friends.Reference.SetFriendUpdatesEnabled(false);
                currentWindow = null;
            }
            else if (contains)
            {
                currentWindow = window;
                if (contains && !friends.Reference.AreFriendUpdatesEnabled)
                {
                    friends.Reference.SetFriendUpdatesEnabled(true);
                }
            }
        }

        private void OpenCampaign()
        {
            // Expects the campaign to have at least one group, and that group to have at least one
            // stage.
            CampaignStage firstStage = campaignService.Reference.Groups[0].Stages[0];
            // Outside debug builds, an unfinished first stage is started directly, once per
            // session. Otherwise the first campaign group window opens.
            if (!Debug.isDebugBuild && !firstStagePlayedThisSession && firstStage.Progress != Progress.Completed)
            {
                // The stage starts one frame later, and the session flag is set only at that
                // point.
                Routine.WaitForNumberOfFrames(
                    1, () =>
                    {
                        campaignService.Reference.PlayStage(firstStage);
                        firstStagePlayedThisSession = true;
                    }
                );
            }
            else
            {
                CampaignGroupWindow.Show(0);
            }
        }
    }
}
