/*
 * Drives the startup screen. On Start it runs a coroutine that chains the connection steps as
 * promises and waits until they resolve. It then shows any upcoming maintenance notice, enables
 * store promotions, moves the game state machine to start-up and loads or merges the game scene. A
 * rejection anywhere in the chain stops that coroutine and turns the exception into a popup, whose
 * reconnect button starts a fresh login sequence. After a successful login it also subscribes to
 * Kong auth changes and Obbetro handshake errors so the connection can be rebuilt later. The
 * maintenance window from the server data is kept in a field between the chain and the startup
 * message.
 */
using System;
using Kongregate;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.GameFlow;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Native.CrossPlatform;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Pangaea.Client.Requests;
using Pelsara.Obbetro;
using Promises;
using UnityEngine;
using UnityEngine.SceneManagement;
using Pelsara.Mirage.Network;
using Scripts.Utilities;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.UI.Windows
{
	public class SplashWindow : Window, IOnWindowShow
	{
		[SerializeField]
		private bool enableEnvironmentSelect;

		[SerializeField]
		private bool autoStartCampaign;

		[SerializeField]
		private string stageToStart;

        [SerializeField]
        private EnvironmentSelect environmentSelect;

        [SerializeField]
        private KongServiceLogin kongServiceLogin;

        [SerializeField]
        private EditorServiceLogin editorServiceLogin;

        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

		private MaintenanceWindow maintenanceWindow;

        private Routine loginRoutine;

        private bool loginSequenceCompleted;

		private bool loginSequenceFailed;

		public static void Show()
		{
			var windowService = ServiceLocator.Service<IWindowService>.Instance;
			SplashWindow window = windowService.GetWindow<SplashWindow>();
			window.Open();
		}

		/// <summary>
		/// Keeps the environment selector hidden whenever this window is shown.
		/// </summary>
		public void OnWindowShow()
		{
			environmentSelect.gameObject.SetActive(false);
		}

		/// <summary>
		/// Settings are applied before the login starts. The environment selector receives
		/// StartLoginSequence as its callback, so choosing an environment can launch another login
		/// run besides the one started here.
		/// </summary>
		private void Start()
        {
			FrameRateUtil.UpdateFramerateSettings();

			Input.gyro.enabled = false;
            InitializeEnvironment();
            StartLoginSequence();
        }

        private void InitializeEnvironment()
        {
            environmentSelect.Initialize(StartLoginSequence);
        }

        /// <summary>
        /// Kept in loginRoutine so HandleException can stop the coroutine that is waiting on the
        /// chain.
        /// </summary>
        private void StartLoginSequence()
        {
            loginRoutine = Routine.Start(LoginSequence());
        }

        private System.Collections.IEnumerator LoginSequence()
        {
            DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.TimeLoadingStarted, DateTime.Now);

            // The Kong service login is waited on only after Pangaea is connected, and the Obbetro
            // connection only after Kong auth succeeds.
            var loginPromise = ((ConnectionFlow.InitializeKong()
                .Then(ConnectionFlow.LoginToGameActivitiesProvider))
                .Then(ConnectionFlow.ConnectToPangaea)
                .Then(kongServiceLogin.WaitForLogin)
                .Then(ConnectionFlow.AuthKongService)
                .Then(ConnectionFlow.ConnectToObbetro)
                .Then(ConnectionFlow.GetServerData)
                .Then((serverStartupData) => {
                // Stored for ShowStartupMessages, which runs only after the whole chain has
                // resolved.
                maintenanceWindow = serverStartupData.MaintenanceWindow;

                return ConnectionFlow.InitializeServices(serverStartupData);
            })
                .Then(() => {
                Debug.LogFormat("<color=#ff00ff>{0}</color>", "All done!");
            })
                .Catch(HandleException)) as Promise;

            // Polls once per frame. If the chain rejects, HandleException stops this routine, so
            // the code below runs only after full success.
            while (loginPromise.CurState != PromiseState.Resolved)
            {
                yield return null;
            }

            // On a Kong auth change the Obbetro connection is dropped and the chain is repeated
            // from Pangaea onward, without Kong initialisation or the login wait. Guests get a
            // logout notice before the main menu or campaign opens, and a StatusWindow with
            // background covers the whole run.
            KongregateManager.eventGameAuthChanged += () => {

                var clearAndReconnectToServices = ConnectionFlow.DisconnectObbetro()
                    .Then(ConnectionFlow.ConnectToPangaea)
                    .Then(ConnectionFlow.AuthKongService)
                    .Then(ConnectionFlow.ConnectToObbetro)
                    .Then(ConnectionFlow.GetServerData)
                    .Then(ConnectionFlow.InitializeServices)
                    .Then(() => {
                    
                    if (KongregateAPI.GetAPI().Services.IsGuest())
                    {
                            return InfoPopupWindow.ShowConfirmOrClose(string.Empty, localization.Reference.GetString("account_kong_logout"));
                    }

                    return Promise.Resolved();
                })
                    .Then(() =>
                    {
                        ServiceLocator.Service<GameFlowManager>.Instance.OpenMainMenuOrCampaign();
                    });
                
                StatusWindow.Show(clearAndReconnectToServices,true);
            };


            // A handshake error from Obbetro refreshes the token instead of restarting this
            // sequence.
            ServiceLocator.Service<IObbetroClient>.Instance.OnObbetroEvent(
                global::Obbetro.ObbetroEventType.HANDSHAKE_ERR, 
                ev =>
            {
                Debug.LogWarning("HANDSHAKE ERROR! Refreshing token and obbetro and pangaea connection!");
                ConnectionFlow.RefreshToken();
            });

            yield return ShowStartupMessages();

            loginSequenceCompleted = true;

            // Promotional purchases are let through only from this point, after login and the
            // startup messages; one that arrived earlier is triggered now.
            IStoreService storeService = ServiceLocator.Service<IStoreService>.Instance;
            storeService.TriggerPromotionalPurchaseOnNotification = true;
            if (storeService.HasPendingPromotionalPurchase)
            {
                storeService.TriggerPromotionalPurchases();
            }

            // The state machine transition happens before StartGame, which changes scenes.
            GameStateMachine gameStateMachine = ServiceLocator.Service<GameStateMachine>.Instance;
            gameStateMachine.DoTransition<StartUpTransition>();

            StartGame();
        }

		/// <summary>
		/// Marks failure and stops the waiting coroutine before showing the error, so a later retry
		/// starts a new routine rather than resuming this one.
		/// </summary>
		private void HandleException(Exception exc)
		{
			loginSequenceFailed = true;
			loginRoutine.Stop();
			HandleRequestException(exc);
		}

		private void HandleRequestException(Exception exception)
		{
			// Retry action shared by the reconnect buttons: it starts a new login sequence and
			// hides the popup.
			Action action = delegate
			{
				StartLoginSequence();
				InfoPopupWindow.Hide();
			};
			// Exceptions that are neither RequestException nor TimeoutException keep these
			// defaults, so they fall into the NO CONNECTION case below.
			ErrorCode errorCode = ErrorCode.UNKNOWN;
			StatusCode statusCode = StatusCode.UNKOWN;
			if (exception is RequestException)
			{
				errorCode = (exception as RequestException).ErrorCode;
				statusCode = (exception as RequestException).Type;
			}
			else if (exception is TimeoutException)
			{
				errorCode = ErrorCode.UNKNOWN;
				statusCode = StatusCode.TIMEOUT;
			}
			// Checked before the status code, so an obsolete build always leads to the store page
			// whatever its status.
			if (errorCode == ErrorCode.OBSOLETE_BUILD)
			{
				InfoPopupWindow.Show("OBSOLETE VERSION", localization.Reference.GetString("obsolete-client-version-message"), new ButtonData("generic_accept", null, delegate
				{
					StorePage.OpenGamePage();
				}), null);
				return;
			}

			switch (statusCode)
			{
				case StatusCode.NONE:
				case StatusCode.UNKOWN:
				case StatusCode.UNRESOLVED_HOST:
				{
					string title6 = "NO CONNECTION";
					string message3 = localization.Reference.GetString("no-internet-connection-message");
					InfoPopupWindow.Show(title6, message3, new ButtonData("reconnect-button", null, action), null);
					break;
				}
				case StatusCode.TIMEOUT:
				{
					string defaultValue = "Your request timed out. Please wait a few seconds and try to reconnect.";
					string title5 = "REQUEST TIMED OUT";
					string message2 = localization.Reference.GetString("request-timed-out-message", defaultValue);
					InfoPopupWindow.Show(title5, message2, new ButtonData("reconnect-button", null, action), null);
					break;
				}
				// Maintenance offers no retry; confirming quits the application.
				case StatusCode.SERVICE_UNAVAILABLE:
					InfoPopupWindow.Show("MAINTENENCE MODE", localization.Reference.GetString("maintenance-mode-message"), new ButtonData("generic_confirm", null, delegate
					{
						Application.Quit();
					}), null);
					break;
				default:
					{
						string title4 = "UNKNOWN ERROR";
						string message = localization.Reference.GetString("unknown-connection-error-message");
						InfoPopupWindow.Show(title4, message, new ButtonData("reconnect-button", null, action), null);
						break;
					}
			}
		}

		private System.Collections.IEnumerator ShowStartupMessages()
		{
			// Shown only when a maintenance window exists and starts now or later; one already
			// under way is skipped.
			if (maintenanceWindow != null && maintenanceWindow.StartTime >= DateTime.Now)
			{
				bool userActed = false;
				// The third argument equals the end time: for a window from 10:00 to 12:00 it is
				// 10:00 plus two hours.
				string message = string.Format(localization.Reference.GetString("maintenance-window-information"), maintenanceWindow.StartTime, maintenanceWindow.StartTime, maintenanceWindow.StartTime + (maintenanceWindow.EndTime - maintenanceWindow.StartTime));
				InfoPopupWindow.Show("MAINTENENCE WINDOW", message, new ButtonData("generic_continue", null, delegate
				{
					InfoPopupWindow.Hide();
					userActed = true;
				}), null);
				// Holds this coroutine, and so the rest of the login sequence, until the continue
				// button is tapped.
				while (!userActed)
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// Does nothing until the login sequence has completed. If scene build index 1 is already
		/// loaded, this window's object is destroyed and the scene at position 0 is merged into the
		/// one at position 1. Otherwise build index 1 is loaded, replacing the loaded scenes.
		/// </summary>
		public void StartGame()
		{
			if (loginSequenceCompleted)
			{
				if (IsGameSceneLoaded())
				{
					Destroy(base.gameObject);
					SceneManager.MergeScenes(SceneManager.GetSceneAt(0), SceneManager.GetSceneAt(1));
				}
				else
				{
					SceneManager.LoadScene(1);
				}
			}
		}

		/// <summary>
		/// True when any loaded scene has build index 1, the scene StartGame loads.
		/// </summary>
		private static bool IsGameSceneLoaded()
		{
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				if (SceneManager.GetSceneAt(i).buildIndex == 1)
				{
					return true;
				}
			}
			return false;
		}
	}
}
