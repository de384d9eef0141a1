using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Framework.Localization;
using Promises;
using UnityEngine;
using Pelsara.Obbetro;
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Sends player actions to the game server and routes typed replies to listeners. Each listener
    /// type is created once and reused, so every caller of the same type shares its callback lists.
    /// </summary>
    public class MultiplayerService
    {
        public string ServerVersion { get { return serverVersion; } }

        private ServiceReference<IObbetroClient> obbetroClient = new ServiceReference<IObbetroClient>();
        private ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
        private ServiceReference<IRankingService> rankingService = new ServiceReference<IRankingService>();
        private ServiceReference<CampaignService> campaignService = new ServiceReference<CampaignService>();

        private Dictionary<Type, ServerMessageListener> listeners = new Dictionary<Type, ServerMessageListener>();
        private string serverVersion = String.Empty;

        public void Initialize(ServerStartupData serverStartupData)
        {
            serverVersion = serverStartupData.ServerVersion;
        }

        /// <summary>
        /// Lazily creates one listener per type and calls Initialize only on creation. That
        /// subscribes the listener to its socket message type exactly once, so a second GetListener
        /// call never double-subscribes.
        /// </summary>
        private T GetOrCreateServerResponseListener<T>() where T : ServerMessageListener
        {
            var type = typeof(T);
            ServerMessageListener listener;

            if (!listeners.TryGetValue(type, out listener))
            {
                listener = Activator.CreateInstance<T>();
                listener.Initialize();

                listeners[type] = listener;
            }

            // The cast cannot fail, because the dictionary key is typeof(T) and only a T is ever
            // stored under it.
            var convertedListener = (T)listener;

            return convertedListener;
        }

        /// <summary>
        /// Retrieves (or creates) a listener of the requested type. This listener can then be used to dispatch its
        /// events later.
        /// </summary>
        /// <typeparam name="TListener">Type of listener to be retrieved</typeparam>
        public TListener GetListener<TListener>() where TListener : ServerMessageListener
        {
            return GetOrCreateServerResponseListener<TListener>();
        }

        public TEmitter GetEmitter<TEmitter>() where TEmitter : class
        {
            return null;
        }

        /// <summary>
        /// Listens for a single event on the matching message listener.
        /// </summary>
        /// <typeparam name="TListener">Type of message listener that we want to listen to</typeparam>
        public IPromise ListenOnce<TListener>() where TListener : ServerMessageListener
        {
            // No cancel handle is returned here, so this promise stays pending until a message or
            // a network error arrives.
            var promise = new Promise();

            System.Action cancelCallback;
            ListenOnce<TListener>(
                () => { promise.Resolve(); },
                (code, message) => { promise.Reject(new NetworkErrorException(code, message)); },
                out cancelCallback
            );

            return promise;
        }

        /// <summary>
        /// Listens for a single event on the matching message listener.
        /// </summary>
        /// <param name="cancelCallback">Callback receiver that can cancel the listener from receiving future callbacks</param>
        /// <typeparam name="TListener">Type of message listener that we want to listen to</typeparam>
        public IPromise ListenOnce<TListener>(out System.Action cancelCallback) where TListener : ServerMessageListener
        {
            var promise = new Promise();

            ListenOnce<TListener>(
                () => { promise.Resolve(); },
                (code, message) => { promise.Reject(new NetworkErrorException(code, message)); },
                out cancelCallback
            );

            return promise;
        }

        /// <summary>
        /// Listens for a single event on the matching message listener.
        /// </summary>
        /// <param name="callback">Callback receiver that receives the message when the listener receives it</param>
        /// <param name="errorCallback">Callback receiver that can be used to receive network error callbacks</param>
        /// <param name="cancelCallback">Callback receiver that can cancel the listener from receiving future callbacks</param>
        /// <typeparam name="TListener">Type of message listener that we want to listen to</typeparam>
        public void ListenOnce<TListener>(System.Action callback,
            Action<int, string> errorCallback, out System.Action cancelCallback)
            where TListener : ServerMessageListener
        {
            // Both callbacks are declared as null first so resetCallbacks can capture them before
            // they are assigned; the lambdas read the variables when they run, not when they are
            // created.
            Action<int, string> networkErrorCallback = null;
            System.Action listenerCallback = null;

            // Removes both the message callback and the error handler, so whichever fires first
            // stops the other. Running it twice is harmless because List.Remove and event -=
            // ignore items already gone.
            System.Action resetCallbacks = () =>
            {
                var listener = GetListener<TListener>();
                listener.RemoveCallback(listenerCallback);
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
            };

            cancelCallback = () => { resetCallbacks(); };

            networkErrorCallback = (errorCode, errorMessage) =>
            {
                //If it was caused by an event that we know of, we won't have to listen to any future events of the listener event.
                switch ((NetworkErrorType)errorCode)
                {
                    // An unknown-message error does not end the wait; the listener stays
                    // registered for the reply.
                    case NetworkErrorType.MESSAGE_UNKNOWN:
                        break;
                    default:
                        resetCallbacks();
                        if (errorCallback != null)
                            errorCallback(errorCode, errorMessage);
                        break;
                }
            };
            listenerCallback = () =>
            {
                // Unsubscribes before calling back, so a callback that starts a new ListenOnce on
                // the same listener is not removed or fired again by this message.
                resetCallbacks();
                callback();
            };

            //Add listeners            
            ObbetroClientEventManager.ErrorEvent += networkErrorCallback;
            // Registered on the non-generic callback list, which the typed listeners invoke after
            // their typed callbacks.
            var listener = GetListener<TListener>();
            listener.AddCallback(listenerCallback);
        }

        /// <summary>
        /// Listens for a single event on the message listener with the requested callback parameters.
        /// </summary>
        /// <typeparam name="TListener">Type of message listener that we want to listen to</typeparam>
        /// <typeparam name="T">Callback parameter type of the event</typeparam>
        public IPromise<T> ListenOnce<TListener, T>() where TListener : ServerMessageListener<T>
        {
            System.Action cancelCallback;
            return ListenOnce<TListener, T>(out cancelCallback);
        }

        /// <summary>
        /// Listens for a single event on the message listener with the requested callback parameters.
        /// </summary>
        /// <param name="cancelCallback">Callback receiver that can cancel the listener from receiving future callbacks</param>
        /// <typeparam name="TListener">Type of message listener that we want to listen to</typeparam>
        /// <typeparam name="T">Callback parameter type of the event</typeparam>
        public IPromise<T> ListenOnce<TListener, T>(out System.Action cancelCallback) where TListener : ServerMessageListener<T>
        {
            var promise = new Promise<T>();

            ListenOnce<TListener, T>(
                (data) => { promise.Resolve(data); },
                (code, message) => { promise.Reject(new NetworkErrorException(code, message)); },
                out cancelCallback
            );

            return promise;
        }

        /// <summary>
        /// Listens for a single event on the message listener with the requested callback parameters.
        /// </summary>
        /// <param name="callback">Callback receiver that receives the message and its data when the listener receives it</param>
        /// <typeparam name="TListener">Type of message listener that we want to listen to</typeparam>
        /// <typeparam name="T">Callback parameter type of the event</typeparam>
        public void ListenOnce<TListener, T>(System.Action<T> callback) where TListener : ServerMessageListener<T>
        {
            // With no error callback, a network error still unsubscribes this wait, but the caller
            // is not told.
            System.Action cancelCallback;
            ListenOnce<TListener, T>(callback, null, out cancelCallback);
        }

        /// <summary>
        /// Listens for a single event on the message listener with the requested callback parameters.
        /// </summary>
        /// <param name="callback">Callback receiver that receives the message and its data when the listener receives it</param>
        /// <param name="cancelCallback">Callback receiver that can cancel the listener from receiving future callbacks</param>
        /// <typeparam name="TListener">Type of message listener that we want to listen to</typeparam>
        /// <typeparam name="T">Callback parameter type of the event</typeparam>
        public void ListenOnce<TListener, T>(System.Action<T> callback, out System.Action cancelCallback)
            where TListener : ServerMessageListener<T>
        {
            ListenOnce<TListener, T>(callback, null, out cancelCallback);
        }

        /// <summary>
        /// Listens for a single event on the message listener with the requested callback parameters.
        /// </summary>
        /// <param name="callback">Callback receiver that receives the message and its data when the listener receives it</param>
        /// <param name="errorCallback">Callback receiver that can be used to receive network error callbacks</param>
        /// <typeparam name="TListener">Type of message listener that we want to listen to</typeparam>
        /// <typeparam name="T">Callback parameter type of the event</typeparam>
        public void ListenOnce<TListener, T>(System.Action<T> callback, Action<int, string> errorCallback) where TListener : ServerMessageListener<T>
        {
            System.Action cancelCallback;
            ListenOnce<TListener, T>(callback, errorCallback, out cancelCallback);
        }

        /// <summary>
        /// Listens for a single event on the message listener with the requested callback parameters.
        /// </summary>
        /// <param name="callback">Callback receiver that receives the message and its data when the listener receives it</param>
        /// <param name="errorCallback">Callback receiver that can be used to receive network error callbacks</param>
        /// <param name="cancelCallback">Callback receiver that can cancel the listener from receiving future callbacks</param>
        /// <typeparam name="TListener">Type of message listener that we want to listen to</typeparam>
        /// <typeparam name="T">Callback parameter type of the event</typeparam>
        public void ListenOnce<TListener, T>(System.Action<T> callback,
            Action<int, string> errorCallback, out System.Action cancelCallback) where TListener : ServerMessageListener<T>
        {
            Action<int, string> networkErrorCallback = null;
            System.Action<T> listenerCallback = null;

            // Same one-shot pattern as the parameterless ListenOnce, but it uses the typed
            // callback list of ServerMessageListener<T>.
            System.Action resetCallbacks = () =>
            {
                var listener = GetListener<TListener>();
                listener.RemoveCallback(listenerCallback);
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
            };

            cancelCallback = () => { resetCallbacks(); };

            networkErrorCallback = (errorCode, errorMessage) =>
            {
                //If it was caused by an event that we know of, we won't have to listen to any future events of the listener event.
                switch ((NetworkErrorType)errorCode)
                {
                    case NetworkErrorType.MESSAGE_UNKNOWN:
                        break;
                    default:
                        resetCallbacks();
                        if (errorCallback != null)
                            errorCallback(errorCode, errorMessage);
                        break;
                }
            };
            listenerCallback = (data) =>
            {
                resetCallbacks();
                callback(data);
            };

            //Add listeners            
            ObbetroClientEventManager.ErrorEvent += networkErrorCallback;
            var listener = GetListener<TListener>();
            // The typed AddCallback inserts at the front, so this callback runs after callbacks
            // added earlier (see ServerMessageListener<T>).
            listener.AddCallback(listenerCallback);
        }

        /// <summary>
        /// Subscribes before emitting so a fast reply cannot arrive before the listener exists. The
        /// promise resolves only on a MatchResult whose RequestId matches this message.
        /// </summary>
        public IPromise HandleGameplayAction(SendMatchMessage message, System.DateTime expiresAt)
        {
            var promise = new Promise();

            Action<int, string> networkErrorCallback = null;
            Action<MatchResultData> listenerCallback = null;

            Action resetCallbacks = () =>
            {
                this.GetListener<MatchResultListener>()
                .RemoveCallback(listenerCallback);
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
            };

            networkErrorCallback = (errorCode, errorMessage) =>
            {
                //If it was caused by an event that we know of, we won't have to listen to any future events of the listener event.
                switch ((NetworkErrorType)errorCode)
                {
                    case NetworkErrorType.MESSAGE_UNKNOWN:
                        break;
                    default:
                        resetCallbacks();
                        // Any network error except MESSAGE_UNKNOWN rejects this action, even if
                        // the error came from a different request.
                        promise.Reject(new NetworkErrorException(errorCode, errorMessage));
                        break;
                }
            };
            listenerCallback = (data) =>
            {
                // Results for other requests are ignored and the subscription stays, so several
                // gameplay actions can wait at the same time.
                if (data.RequestId != message.RequestId)
                    return;

                resetCallbacks();
                promise.Resolve();
            };

            //Add listeners            
            ObbetroClientEventManager.ErrorEvent += networkErrorCallback;
            this.GetListener<MatchResultListener>().AddCallback(listenerCallback);

            //Send the message
            obbetroClient.Reference.Emit(message, expiresAt);

            return promise;
        }


        public void RequestStartupData()
        {
            // The server gets the config hash saved earlier; an empty string when none is stored.
            var savedConfigHash = PlayerPrefs.GetString("MIRAGE_CONFIG_HASH", string.Empty);
            obbetroClient.Reference.Emit(new MessageSendStartupDataRequest(savedConfigHash));
        }

        public void SendBuyProduct(IProduct product)
        {
            obbetroClient.Reference.Emit(new MessageSendShopBuy(product.ProductId));
        }

        public void SendBuyCardOffer(int offerIndex)
        {
            obbetroClient.Reference.Emit(new MessageSendShopBuyCard(offerIndex));
        }

        public void SendStartMatchmaking()
        {
            var deckid = gameDataService.Reference.SelectedDeckID;
            // The game mode goes to the server as the lower-cased enum name.
            var gameMode = gameDataService.Reference.GameType.ToString().ToLower();
            obbetroClient.Reference.Emit(new MessageSendMatchmakingStart(deckid, gameMode));
        }

        public void SendCancelMatchmaking()
        {
            obbetroClient.Reference.Emit(new MessageSendMatchmakingCancel());
        }

        public void SendStartSingleplayer()
        {
            var deckid = gameDataService.Reference.SelectedDeckID;
            var stageid = campaignService.Reference.SelectedStage.Id;
            obbetroClient.Reference.Emit(new MessageSendSingleplayerStart(deckid, stageid));
        }

        public void SendResume(string matchId)
        {
            obbetroClient.Reference.Emit(new MessageSendMatchResume(matchId));
        }

        public void SendForfeit(string matchId)
        {
            obbetroClient.Reference.Emit(new MessageSendMatchForfeit(matchId));
        }

        public void SendEmote(string matchId, string emoteId)
        {
            obbetroClient.Reference.Emit(new MessageSendEmote(matchId, emoteId));
        }

        public void SendDeckUpdate(DeckTemplate deck)
        {
            obbetroClient.Reference.Emit(new MessageSendDeckUpdate(deck));
        }

        public void SendDeckCreate(DeckTemplate deck)
        {
            obbetroClient.Reference.Emit(new MessageSendDeckCreate(deck));
        }

        public void SendDeckDelete(string deckId)
        {
            obbetroClient.Reference.Emit(new MessageSendDeckDelete(deckId));
        }

        public void SendFuseCard(string templateId)
        {
            obbetroClient.Reference.Emit(new MessageSendFuseCard(templateId));
        }

        public void SendUnlockCard(string templateId)
        {
            obbetroClient.Reference.Emit(new MessageSendUnlockCard(templateId));
        }

        public void SendBuyShopItem(string packageId)
        {
            obbetroClient.Reference.Emit(new MessageSendShopBuy(packageId));
        }

        public void SendStorePurchase(ReceiptData receipt)
        {
            obbetroClient.Reference.Emit(new MessageSendStorePurchase(receipt));
        }

        public void SendSteamPurchaseRequest(StoreProduct product)
        {
            var productId = product.ProductId;
            var title = product.Title;
            // Falls back to "en" when the localization has no "lang-iso" entry; the currency is
            // always sent as USD.
            var locale = Service<ILocalizationService>.Instance.GetString("lang-iso", "en");
            var currency = "USD";

            obbetroClient.Reference.Emit(new MessageSendSteamPurchaseRequest(productId, title, locale, currency));
        }

        public void SendValidateSteamReceipt(ulong orderId, byte authorized)
        {
            obbetroClient.Reference.Emit(new MessageSendValidateSteamReceipt(orderId, authorized));
        }

        public void SendCompleteQuest(int questIndex)
        {
            obbetroClient.Reference.Emit(new MessageSendQuestComplete(questIndex));
        }

        public void SendCancelQuest(int questIndex)
        {
            obbetroClient.Reference.Emit(new MessageSendQuestCancel(questIndex));
        }

        public void SendQuestRefresh()
        {
            obbetroClient.Reference.Emit(new MessageSendQuestRefresh());
        }

        public void SendQuestGet()
        {
            obbetroClient.Reference.Emit(new MessageSendQuestGet());
        }
        public void SendUserProductsRequest()
        {
            obbetroClient.Reference.Emit(new MessageSendUserProductsRequest());
        }

        public void SendProductsRequest(string platform, string currency)
        {
            obbetroClient.Reference.Emit(new MessageSendProductsRequest(platform, currency));
        }

        public void SendPlayerGameInfoRequest()
        {
            obbetroClient.Reference.Emit(new MessageSendPlayerGameInfoRequest());
        }

        public void SendServerTimeRequest()
        {
            obbetroClient.Reference.Emit(new MessageSendServerTimeRequest());
        }

        public void SendAdWatched(string adId)
        {
            obbetroClient.Reference.Emit(new MessageSendAdWatched(adId));
        }

        public void SendConvertCards()
        {
            obbetroClient.Reference.Emit(new MessageSendConvertCards());
        }

        public void SendReceiveFriendUpdates(bool enabled)
        {
            obbetroClient.Reference.Emit(new MessageSendFriendUpdates(enabled));
        }

        public void SendFriendFind(string friendId)
        {
            obbetroClient.Reference.Emit(new MessageSendFriendFind(friendId));
        }

        public void SendFriendRequest(string friendId)
        {
            obbetroClient.Reference.Emit(new MessageSendFriendRequest(friendId));
        }

        public void SendFriendRequestCancel(string friendId)
        {
            obbetroClient.Reference.Emit(new MessageSendFriendRequestCancel(friendId));
        }

        public void SendFriendRequestResponse(string friendId, bool accept)
        {
            obbetroClient.Reference.Emit(new MessageSendFriendRequestResponse(friendId, accept));
        }

        public void SendFriendUnfriend(string friendId)
        {
            obbetroClient.Reference.Emit(new MessageSendFriendUnfriend(friendId));
        }

        /// <summary>
        /// The challenge always uses the currently selected deck.
        /// </summary>
        public void ChallengeFriend(string uid, string gameMode)
        {
            var deckid = gameDataService.Reference.SelectedDeckID;
            obbetroClient.Reference.Emit(new MessageSendChallengeFriend(uid, deckid, gameMode));
        }

        public void CancelChallenge(string token)
        {
            var deckid = gameDataService.Reference.SelectedDeckID;
            obbetroClient.Reference.Emit(new MessageSendChallengeCancel(token));
        }

        public void RespondToChallenge(string token, bool accept)
        {
            var deckid = gameDataService.Reference.SelectedDeckID;
            obbetroClient.Reference.Emit(new MessageSendChallengeResponse(token, accept, deckid));
        }

        public void SendCheatMessage(BaseSocketMessage message)
        {
            obbetroClient.Reference.Emit(message);
        }

        //Sends cheat message for testing if all decks are unlocked and getable
        public void SendGrantDecks()
        {
            obbetroClient.Reference.Emit(new MessageSendGrantDecks());
        }

        public void SendGetReward(string rewardId)
        {
            obbetroClient.Reference.Emit(new MessageSendGetReward(rewardId));
        }

        public void SendAddQuestProgress(int questId)
        {
            obbetroClient.Reference.Emit(new MessageSendQuestProgress(questId));
        }
    }
}
