/*
 * Runs the main menu. On show it draws the reward for the next season rank and the selected deck,
 * and subscribes to rank resets and language changes; hide removes those subscriptions again.
 * Button listeners are wired once at initialization and removed on destroy. Each mode button
 * records a GameType in the game data service before opening that mode's window, so later windows
 * read the choice from there. When no deck is selected, a starter deck is requested and the deck
 * display reruns once it exists. Back and exit both ask for confirmation before quitting.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.MainMenu;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Mirage.IAP;

namespace Pelsara.Mirage.UI.Windows.MainMenu
{
    public class MainMenuWindow : Window, IOnWindowInitialized, IOnBackButtonPressed, IOnWindowShow, IOnWindowHide
    {
        private ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
        private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
        private ServiceReference<IRankingService> rankingService = new ServiceReference<IRankingService>();
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
        private ServiceReference<UserDataService> userDataService = new ServiceReference<UserDataService>();
        private ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();
        private ServiceReference<AdBlockDetector> adBlockerDetector = new ServiceReference<AdBlockDetector>();
        private ServiceReference<IStoreService> storeService = new ServiceReference<IStoreService>();

        [SerializeField] private Button rankedButton;
        [SerializeField] private Button rankedRewardsButton;
        [SerializeField] private RankRewardVisualizer nextRankReward;
        [SerializeField] private Button campaignButton;
        [SerializeField] private Button challengeButton;
        [SerializeField] private Button kongButton;
        [SerializeField] private Button changeNameButton;
        [SerializeField] private Button settingsButton;  
        [SerializeField] private Button deckSelectButton;
        [SerializeField] private Button shopButton;
        [SerializeField] private Button exitButton;
        [SerializeField] private DeckButtonVisualizerSubPrefab deckButton;
        [SerializeField] private string deckErrorKey;

        /// <summary>
        /// Fetched once when the component is constructed; Display checks it for null before asking
        /// whether the player is a guest.
        /// </summary>
        private KongregateAPI kongregate = KongregateAPI.GetAPI();
        public void OnWindowShow()
        {
            Display();
        }

        /// <summary>
        /// Undoes the two subscriptions Display makes. Display adds its handlers without removing
        /// them first, so every Display call needs a matching hide to keep one handler of each.
        /// </summary>
        public void OnWindowHide()
        {
            rankingService.Reference.OnRankResetEvent -= DisplayRank;
            localization.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
        }

        public void Display()
        {
            DisplayRank();
            DisplayDeck();

            // Restores the device's own screen-sleep setting, which MatchmakingWindow switches to
            // NeverSleep while it searches.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            // The change-name button is visible only when the API object exists and reports a
            // guest account.
            changeNameButton.gameObject.SetActive(kongregate != null && kongregate.Services.IsGuest());
            rankingService.Reference.OnRankResetEvent += DisplayRank;
            localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;
        }


        /// <summary>
        /// Only the ranked and campaign buttons are toggled; challenge, shop and the other buttons
        /// keep their current state.
        /// </summary>
        public void SetGameplayButtonsEnabled(bool enabled)
        {
            rankedButton.interactable = enabled;
            campaignButton.interactable = enabled;
        }

        private void OnCampaignButtonClick()
        {
            // The mode is stored in the game data service before the campaign group window opens,
            // so the windows that follow can read which mode was chosen.
            gameDataService.Reference.GameType = GameType.Campaign;
            windowService.Reference.Open(WindowID.CampaignGroupWindow);
            
        }

        private void OnChallengeButtonClick()
        {
            // Challenge play stores its mode and continues in the friends window.
            gameDataService.Reference.GameType = GameType.Challenge;
            windowService.Reference.Open(WindowID.FriendsWindow);
        }

        private void OnRankedButtonClick()
        {
            // Ranked play goes straight to MatchmakingWindow, which starts a search as soon as it
            // is shown.
            gameDataService.Reference.GameType = GameType.Ranked;
            windowService.Reference.Open(WindowID.MatchmakingWindow);
        }

        private void OnKongClick()
        {
            kongregate.Mobile.OpenKongregateWindow();
        }

        private void OnChangeNameClick()
        {
            // Shows a popup with the localized changename_message text; its button calls
            // OpenKongregateWindow with the "registration" argument.
            InfoPopupWindow.ShowButtonOrClose("To kongregate", localization.Reference.GetString("changename_message"), new ButtonData("button_tokong", callback: () => kongregate.Mobile.OpenKongregateWindow("registration")));
        }

        private void OnClickRankRewards()
        {
            windowService.Reference.Open(WindowID.RankRewardsPopupWindow);
        }

        private void OnDeckClick(DeckTemplate template)
        {
            DeckEditWindow.Show(template);
        }

        private void OnClickShop()
        {
            ShopWindow.Show();
        }

        private void CheckForAdBlocker()
        {
            // The ad-blocker popup opens only when the detector reports an active blocker;
            // otherwise nothing happens.
            var adBlocker = adBlockerDetector.Reference.AdBlockerIsActive();

            if (adBlocker)
            {
                windowService.Reference.Open(WindowID.AdBlockerPopupWindow);
            }
        }

        public void DisplayRank()
        {
            // The next rank is one below the current one. For example, a player at SeasonRank 12
            // looks up the reward entry keyed 11.
            int nextRank = userDataService.Reference.UserData.SeasonRank - 1;

            List<KeyValuePair<int, RewardCollection>> rewardList = rankingService.Reference.GetRewardList();
            // List.Find returns default(T) when no key matches, which here is a pair with key 0
            // and a null collection, and that pair is passed to the visualizer as is.
            KeyValuePair<int, RewardCollection> nextRankRewardList = rewardList.Find(((KeyValuePair<int, RewardCollection> reward) => { return reward.Key == nextRank; }));

            // Reset comes before Initialize so that whatever the previous rank drew is cleared,
            // since this runs again on every show and on every rank reset.
            nextRankReward.Reset();
            nextRankReward.Initialize(nextRankRewardList);
            nextRankReward.Display();
        }

        public void DisplayDeck()
        {
            string selectedDeckID = gameDataService.Reference.SelectedDeckID;
            DeckTemplate deckTemplate = deckManager.Reference.GetDeck(selectedDeckID);

            if (deckTemplate != null)
            {
                deckButton.gameObject.SetActive(true);
                deckButton.Instance.Initialize(deckTemplate);
                deckButton.Instance.Display();
            }
            else
            {

                // With no deck for the selected id, a starter deck is requested. On success
                // DisplayDeck runs again and looks the deck up anew; on failure DeckCreationFailed
                // reports it.
                deckManager.Reference.CreateStarterDeck(_ =>
                {
                    DisplayDeck();
                }, DeckCreationFailed);
                
                // The deck button stays hidden until the success callback redraws it.
                deckButton.gameObject.SetActive(false);
            }
        }

        private void DeckCreationFailed()
        {
            // The blocking error popup and the log appear only in non-debug builds; debug builds
            // pass over the failure without a message.
            if (!Debug.isDebugBuild)
            {
                // The message text comes from the inspector-set deckErrorKey.
                InfoPopupWindow.ShowBlockingMessage(string.Empty, localization.Reference.GetString(deckErrorKey));

                Debug.Log("Starter Deck could not be created");
            }
        }

        public void OnWindowInitialized(Window window)
        {
            // Listeners are added once per window here rather than on show, so reopening the menu
            // does not stack them.
            rankedButton.onClick.AddListener(OnRankedButtonClick);
            campaignButton.onClick.AddListener(OnCampaignButtonClick);
            challengeButton.onClick.AddListener(OnChallengeButtonClick);

            // The kong, settings and exit buttons may be unassigned in the prefab and are wired
            // only when present; OnDestroy repeats the same null checks.
            if (kongButton != null) {
                kongButton.onClick.AddListener(OnKongClick);
            }

            changeNameButton.onClick.AddListener(OnChangeNameClick);

            if (settingsButton != null) {
                settingsButton.onClick.AddListener(OnClickSettings);
            }

            if (exitButton != null) {
                exitButton.onClick.AddListener(OnClickExit);
            }

            rankedRewardsButton.onClick.AddListener(OnClickRankRewards);
            shopButton.onClick.AddListener(OnClickShop);

            // Clicking the displayed deck opens that deck for editing.
            deckButton.Instance.OnDeckSelectedEvent += OnDeckClick;
        }

        /// <summary>
        /// Re-running show redraws the texts in the new language. Hide runs first, so the handlers
        /// Display adds again stay one each.
        /// </summary>
        private void OnLanguageChanged(ILocalizationService obj)
        {   
            OnWindowHide();
            OnWindowShow();
        }

        private void OnDestroy()
        {
            rankedButton.onClick.RemoveAllListeners();
            campaignButton.onClick.RemoveAllListeners();
            challengeButton.onClick.RemoveAllListeners();

            if (kongButton != null) {
                kongButton.onClick.RemoveAllListeners();
            }

            if (settingsButton != null) {
                settingsButton.onClick.RemoveAllListeners();
            }

            if (exitButton != null) {
                exitButton.onClick.RemoveAllListeners();
            }

            rankedRewardsButton.onClick.RemoveAllListeners();
            deckButton.Instance.OnDeckSelectedEvent -= OnDeckClick;
        }

        private void OnClickSettings()
        {
            windowService.Reference.Open(WindowID.OptionsWindow);
        }
            
        private void OnClickExit() {
            OnBackButtonPressed();
        }

        /// <summary>
        /// The back button and the exit button share this path: a confirm-or-cancel popup with the
        /// localized game_quit text, where only confirm calls QuitGame.
        /// </summary>
        public void OnBackButtonPressed()
        {            
            String title = string.Empty;
            String message = localization.Reference.GetString("game_quit");

            InfoPopupWindow.ShowConfirmOrCancel(title, message, QuitGame);
        }

        private static void QuitGame()
        {
            // Application.Quit has no effect in the Unity editor, so this closes only player
            // builds.
            Application.Quit();
        }
    }
}
