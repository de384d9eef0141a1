/*
 * Static startup and reconnection steps that each return a promise, so callers can chain them:
 * Kong readiness, logins to the game activities provider, Pangaea and Obbetro, service-account
 * linking, startup messages, and fetching server data to set up the game services. The methods
 * keep no fields and reach shared singletons through the service locator, so call order matters.
 * Obbetro login reads the authenticated Pangaea user, and InitializeServices needs the
 * ServerStartupData from GetServerData. RefreshToken shows one such order.
 */
using System.Collections;
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Account;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.DonkeyKong;
using Pelsara.Mirage.GameActivities;
using Pelsara.Mirage.GameFlow;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Socket.Services;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Shop;
using Pelsara.Pangaea.Client;
using Pelsara.Pangaea.Client.Authentication;
using Pelsara.Pangaea.Client.Remote;
using Pelsara.Pangaea.Client.Requests;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.Seasonal;
using Pelsara.Mirage.Timers;
using Pelsara.Obbetro;
using System.Collections.Generic;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Quest;
using UnityEngine;
using Promises;
using Kongregate;
using Pelsara.Mirage.Ads.RewardVideo;
using System.Linq;

namespace Pelsara.Mirage.Multiplayer
{
    public static class ConnectionFlow
    {
        private const string STARTUP_MESSAGES = "game/messages";

        /// <summary>
        /// Starts Kong analytics first. It then waits until the Kongregate API reports ready before
        /// turning off native button rendering, so that setting is only applied to a ready API.
        /// </summary>
        public static IPromise InitializeKong()
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Initializing Kong API...");
            
            var kongAnalyticsService = ServiceLocator.Service<KongAnalyticsService>.Instance;
            kongAnalyticsService.Initialize();

            return Promise.Routine(KongregateReady())
                .Then(() =>
                {
                    var kongregate = KongregateAPI.GetAPI();
                    kongregate.Mobile.ButtonSetNativeRendering(false);
                });
        }

        /// <summary>
        /// Run as a routine: each yield of null waits one step and then checks IsReady again. There
        /// is no timeout, so the promise from InitializeKong stays pending until the API is ready.
        /// </summary>
        private static IEnumerator KongregateReady()
        {
            var kongregate = KongregateAPI.GetAPI();
            
            while (!kongregate.IsReady())
            {
                yield return null;
            }
        }

        public static IPromise LoginToGameActivitiesProvider()
        {
            var gameActivities = ServiceLocator.Service<IGameActivitiesProvider>.Instance;

            return gameActivities.Login();
        }

        /// <summary>
        /// Fetches credentials and authenticates the Pangaea client with them. It then drops the
        /// authentication result so callers get a plain IPromise.
        /// </summary>
        public static IPromise ConnectToPangaea()
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Logging in to Pangaea...");

            return CredentialProvider.GetCredentials()
                .Then(c => ServiceLocator.Service<IPangaeaClient>.Instance.Authenticate(c))
                .Then(_ => Promise.Resolved());
        }

        public static IPromise ShowStartupMessages()
        {
            MessagesRequest request = new MessagesRequest(ServiceLocator.Service<IRemoteService>.Instance.Token);

            Promise<MessagesResult> getStartupMessages = new Promise<MessagesResult>();
            // The returned chain waits on this promise, which is handed to DoPostRequest together
            // with the messages endpoint path and the request.
            ServiceLocator.Service<IRemoteService>.Instance.DoPostRequest(getStartupMessages, STARTUP_MESSAGES, request);

            return getStartupMessages
                .Then(messages =>
                {
                    // Each message becomes a factory rather than an open window, so
                    // Promise.Sequence shows the windows one at a time, each after the one before
                    // resolves.
                    List<System.Func<IPromise>> messagePromises = new List<System.Func<IPromise>>();
                    for (int i = 0; i < messages.msgs.Length; i++)
                    {
                        // Copied into a local inside the loop so each lambda captures its own
                        // message; capturing i would make every lambda read the loop's final
                        // value.
                        var messageData = messages.msgs[i];
                        messagePromises.Add(() => UpdateMessageWindow.Show(messageData));
                    }

                    return Promise.Sequence(messagePromises);
                });
        }

        /// <summary>
        /// The promise made here is settled only by the private overload. That overload may call
        /// itself again with the same promise after the user registers, so callers wait across any
        /// number of retries.
        /// </summary>
        public static IPromise AuthDonkeyKongService()
        {
            Promise promise = new Promise();
            AuthDonkeyKongService(promise);

            return promise;
        }

        private static void AuthDonkeyKongService(Promise promise)
        {
            DonkeyKongAPI donkeyKong = DonkeyKongAPI.GetAPI();
            if (donkeyKong.Services.IsGuest())
            {
                promise.Resolve();
                return;
            }

            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Authorizing Pangaea with DonkeyKong service...");

            ServiceCredentials credentials = new ServiceCredentials
            {
                serviceId = "editor",
                serviceUserId = donkeyKong.Services.GetUserId().ToString(),
                ServiceAccessToken = donkeyKong.Services.GetGameAuthToken()
            };

            ServiceLocator.Service<IPangaeaClient>.Instance.AuthenticateService(credentials)
                .Then(TryLinkAccount)
                .Then(_ =>
                {
                    promise.Resolve();
                })
                .Catch(exc =>
                {
                    // A RequestException rejects the outer promise and ends the flow. Any other
                    // failure shows the second-account popup, whose button opens the registration
                    // window and runs this method again once that window closes.
                    if (exc is RequestException)
                    {
                        promise.Reject(exc);
                        return;
                    }

                    var localizationService = ServiceLocator.Service<ILocalizationService>.Instance;
                    string SECOND_ACCOUNT_MESSAGE = localizationService.GetString("account_kong_second_account");

                    ButtonData kongButtonData = InfoPopupWindow.KongButtonData;
                    kongButtonData.Callback = () =>
                    {
                        System.Action onWindowClosed = null;
                        // Declared as null first so the lambda can refer to itself and unsubscribe
                        // on the first close event, which keeps each button press to one retry.
                        onWindowClosed = () =>
                        {
                            DonkeyKongManager.eventClosePanel -= onWindowClosed;

                            AuthDonkeyKongService(promise);
                        };

                        DonkeyKongManager.eventClosePanel += onWindowClosed;

                        donkeyKong.Mobile.OpenKongregateWindow("registration");
                    };

                    InfoPopupWindow.Show(string.Empty, SECOND_ACCOUNT_MESSAGE, kongButtonData);
                });
        }

        public static IPromise AuthKongService()
        {
            Promise promise = new Promise();
            AuthKongService(promise);

            return promise;
        }

        /// <summary>
        /// Same flow as AuthDonkeyKongService but against the Kongregate API with its own service
        /// ID. Its Catch has no RequestException branch, so every failure leads to the popup and a
        /// retry after the registration window closes.
        /// </summary>
        private static void AuthKongService(Promise promise)
        {
            KongregateAPI kongregate = KongregateAPI.GetAPI();
            if (kongregate.Services.IsGuest())
            {
                promise.Resolve();
                return;
            }

            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Authorizing Pangaea with Kong service...");

            ServiceCredentials credentials = new ServiceCredentials
            {
                serviceId = "kongregate",
                serviceUserId = kongregate.Services.GetUserId().ToString(),
                ServiceAccessToken = kongregate.Services.GetGameAuthToken()
            };

            ServiceLocator.Service<IPangaeaClient>.Instance.AuthenticateService(credentials)
                .Then(TryLinkAccount)
                .Then(_ =>
                {
                    promise.Resolve();
                })
                .Catch(exc =>
                {
                    var localizationService = ServiceLocator.Service<ILocalizationService>.Instance;
                    string SECOND_ACCOUNT_MESSAGE = localizationService.GetString("account_kong_second_account");

                    ButtonData kongButtonData = InfoPopupWindow.KongButtonData;
                    kongButtonData.Callback = () =>
                    {
                        System.Action onWindowClosed = null;
                        onWindowClosed = () =>
                        {
                            KongregateManager.eventClosePanel -= onWindowClosed;

                            AuthKongService(promise);
                        };

                        KongregateManager.eventClosePanel += onWindowClosed;

                        kongregate.Mobile.OpenKongregateWindow("registration");
                    };

                    InfoPopupWindow.Show(string.Empty, SECOND_ACCOUNT_MESSAGE, kongButtonData);
                });
        }

        /// <summary>
        /// Passes the result through unchanged when there is no selection list or it has at most
        /// one entry. Otherwise the user picks an account and Pangaea links it by its position in
        /// the list; for example, picking the second of two accounts calls LinkAccount(1,
        /// result.serviceToken).
        /// </summary>
        private static IPromise<AuthenticateServiceResult> TryLinkAccount(AuthenticateServiceResult result)
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Multiple accounts, linking the authentication service to user selection...");
            if (result.selectAccount == null || result.selectAccount.Length <= 1)
            {
                return Promise<AuthenticateServiceResult>.Resolved(result);
            }

            // Each candidate is wrapped as AccountData with 0 as the third argument. The list is
            // kept so IndexOf can map the chosen entry back to its position.
            var accountData = result.selectAccount.Select(info => (IAccountData)new AccountData(info.uid, info.level, 0, info.cards, info.resources)).ToList();

            return AccountSelectionWindow.Show(accountData)
                .Then(account => ServiceLocator.Service<IPangaeaClient>.Instance.LinkAccount(accountData.IndexOf(account), result.serviceToken));
        }

        public static IPromise ConnectToObbetro()
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Logging in to Obbetro...");

            // Logs in with the Pangaea client's current User, which is why RefreshToken runs this
            // only after ConnectToPangaea and AuthKongService.
            return ServiceLocator.Service<IObbetroClient>.Instance.Login(ServiceLocator.Service<IPangaeaClient>.Instance.User);
        }

        public static IPromise DisconnectObbetro()
        {
            ServiceLocator.Service<IObbetroClient>.Instance.Logout();

            return Promise.Resolved();
        }

        public static IPromise<ServerStartupData> GetServerData()
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Retrieving server data...");

            Promise<ServerStartupData> promise = new Promise<ServerStartupData>();

            // The one-time listener is registered before the request is sent, so the reply is
            // already awaited when it arrives. Failure rejects with a RequestException built from
            // the numeric code and message.
            ServiceLocator.Service<MultiplayerService>.Instance.ListenOnce<StartupDataListener, ServerStartupData>(serverStartupData =>
            {
                promise.Resolve(serverStartupData);
            }, (code, message) =>
            {
                promise.Reject(new RequestException((StatusCode)code, message));
            });

            ServiceLocator.Service<MultiplayerService>.Instance.RequestStartupData();

            return promise;
        }

        /// <summary>
        /// Hands the same startup data to each game service synchronously and in this fixed order;
        /// rewarded video is initialized without it. Only store initialization returns a promise,
        /// and the returned promise follows it.
        /// </summary>
        public static IPromise InitializeServices(ServerStartupData serverStartupData)
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Initializing game services...");

            GeneralConfig.Initialize(serverStartupData);
            ServiceLocator.Service<MultiplayerService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<IResourceService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<TimerService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<ICardConfigManager>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<IRankingService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<UserDataService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<IShopService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<SeasonService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<StormboundLocalizationService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<ICardCollectionManager>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<IDeckManager>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<CampaignService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<QuestService>.Instance.Initialize(serverStartupData);
            ServiceLocator.Service<IRewardedVideoManager>.Instance.Initialize();
            ServiceLocator.Service<GameFlowManager>.Instance.Initialize(serverStartupData);

            // Because the store call runs inside Then, an exception it throws becomes a rejection
            // of the returned promise instead of escaping this method.
            var storeInitialization = Promise.Resolved()
                .Then(() => ServiceLocator.Service<IStoreService>.Instance.Initialize(serverStartupData));

            return storeInitialization;
        }

        /// <summary>
        /// Renews the session by logging out of Obbetro, logging in to Pangaea again, running Kong
        /// service authentication again and logging back in to Obbetro. Each step starts only after
        /// the previous one resolves.
        /// </summary>
        public static IPromise RefreshToken()
        {
            return DisconnectObbetro()
                .Then(ConnectToPangaea)
                .Then(AuthKongService)
                .Then(ConnectToObbetro);
        }
    }
}
