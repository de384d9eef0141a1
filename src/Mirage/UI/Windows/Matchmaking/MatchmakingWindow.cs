/*
 * Runs a matchmaking search while the window is shown. Showing it registers a one-shot listener
 * for the match start and sends a start request. A success closes the window and starts the game;
 * an error offers retry or cancel. The startMatchmakingCalled flag and the stored cancel callback
 * keep one search and one start listener alive at a time. When the server reports the search
 * cancelled, the window starts a new one two frames later, but only if it is still active.
 */
using System;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.UI.Widgets.Buttons;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Obbetro;
using Pelsara.Framework.Routines;

namespace Pelsara.Mirage.UI.Windows.Matchmaking
{
    public class MatchmakingWindow : Window, IOnWindowInitialized, IOnWindowShow , IOnBackButtonPressed
    {
        [SerializeField] private Button cancelButton;

        private ServiceReference<IObbetroClient> socketClient = new ServiceReference<IObbetroClient>();
        private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
        private ServiceReference<KongAnalyticsService> analyticsService = new ServiceReference<KongAnalyticsService>();
        private ServiceReference<ILocalizationService> localizationService = new ServiceReference<ILocalizationService>();

        /// <summary>
        /// Cancels the start listener registered by the last ListenOnce call; it is set through
        /// that call's out parameter.
        /// </summary>
        private System.Action cancelStartMatchListenerCallback;
        /// <summary>
        /// True from a start request until a match start, a server cancel or an error; while it is
        /// true, StartMatchmaking does nothing.
        /// </summary>
        private bool startMatchmakingCalled = false;        

        public void OnWindowInitialized(Window window)
        {
            cancelButton.onClick.AddListener(OnCancelClicked);
            // The cancelled listener is registered once here, so it stays in place across shows.
            multiplayerService.Reference.GetListener<ReceiveMatchmakingCancelledListener>().AddCallback(OnMatchmakingCancelled);   
        }

        public void OnBackButtonPressed()
        {
            // The back button reuses the cancel button's click, so both send the cancel request
            // and return to the main menu.
            cancelButton.onClick.Invoke();
        }

        public void OnWindowShow()
        {
            // Keeps the screen awake while searching; MainMenuWindow.Display sets it back to the
            // system setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;  
            StartMatchmaking();
        }

        private void OnCancelClicked()
        {
            CancelMatchmaking();
            windowService.Reference.Open(WindowID.MainMenuWindow);
        }

        private void StartMatchmaking()
        {
            if(startMatchmakingCalled)
            {
                Debug.LogFormat("<color=#ff8000>{0}</color>", "DONT START MATCHMAKING, PREVENTING DOUBLE REGISTER");
                return;
            }
           
            startMatchmakingCalled = true;            
            // Drops any listener left from an earlier search before registering a new one, so a
            // single match start cannot reach StartGame twice.
            cancelStartMatchListenerCallback.Dispatch();

            multiplayerService.Reference.ListenOnce<MatchStartListener, MatchStartData>((MatchStartData matchStartData) =>
                {
                    StartGame(matchStartData);
                },
                (int errorCode, string errorMessage) =>
                {
                    ShowMatchmakingError();
                },
                out cancelStartMatchListenerCallback);

            // The listener is registered before the start request is sent, so a quick reply is
            // already being listened for.
            multiplayerService.Reference.SendStartMatchmaking();

            analyticsService.Reference.StartMatchmaking();
            Debug.LogFormat("<color=#ff8000>{0}</color>", "START MATCHMAKING");
        }

        private void StartGame(MatchStartData matchStartData)
        {
            startMatchmakingCalled = false;
            // Leaves the history, so the end of the match does not come back here and search again.
            Close();
            gameService.Reference.StartGame(matchStartData);
        }

        private void CancelMatchmaking()
        {
            multiplayerService.Reference.SendCancelMatchmaking();

            analyticsService.Reference.CancelMatchmaking();
        }

        private void OnMatchmakingCancelled()
        {
            startMatchmakingCalled = false;
            // The old start listener is dropped here, and the delayed StartMatchmaking registers a
            // fresh one.
            cancelStartMatchListenerCallback.Dispatch();
            Debug.LogFormat("<color=#ff8000>{0}</color>", "MATCHMAKING WAS CANCELLED");            
            
            // The restart waits two frames and is skipped if this window is no longer active, so a
            // cancel that arrives after the player has left the screen does not start a new
            // search.
            Routine.WaitForNumberOfFrames(2, () =>
            {
                if (!gameObject.activeInHierarchy)
                {
                    Debug.LogFormat("<color=#ff8000>{0}</color>", "DONT START MATCHMAKING, OUDSIDE OF THE MATCHMAKING SCREEN");
                    return;
                }

                StartMatchmaking();
            });           
        }

        private void ShowMatchmakingError()
        {
            startMatchmakingCalled = false;
            Debug.LogFormat("<color=#ff8000>{0}</color>", "MATCHMAKING FAILED");

            // The flag is cleared even when the window is inactive, so the next show can start a
            // search; the popup appears only while this screen is active.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Retry calls StartMatchmaking again; cancel takes the same path as the cancel button.
            ButtonData retryButton = new ButtonData("generic_retry", callback: StartMatchmaking);
            ButtonData cancelButton = new ButtonData("generic_cancel", callback: OnCancelClicked);

            string message = localizationService.Reference.GetString("matchmaking_error");

            InfoPopupWindow.Show(string.Empty, message, retryButton, cancelButton);                
        }
    }
}
