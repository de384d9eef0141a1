/*
 * Provides the base for platform stores. Initialize starts its work once: it calls OnInitialize,
 * requests price data from the server for the subclass's Platform and Currency, and passes the
 * result to ProcessPriceData. The resulting chain becomes isReadyPromise, which IsReady and
 * WhenReady read. Purchase waits on that promise before calling DoPurchase, so Initialize must be
 * called before IsReady or Purchase.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Shop;
using Promises;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Pelsara.Mirage.IAP {
    public abstract class StoreService : IStoreService {
        protected ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
        protected ServiceReference<IShopService> shopService = new ServiceReference<IShopService>();

        /// <summary>
        /// Null until Initialize runs, and IsReady and Purchase dereference it.
        /// </summary>
        protected IPromise isReadyPromise;

        protected abstract string Platform { get; }
        protected abstract string Currency { get; }

        public bool IsReady{
            get { return isReadyPromise.CurState == PromiseState.Resolved; }
        }

        public IPromise WhenReady { get { return isReadyPromise; } }

        public IPromise Initialize(ServerStartupData startupData) {
            // An already resolved promise is returned with a warning. A pending one is returned
            // without starting a second request.
            if (isReadyPromise != null && isReadyPromise.CurState == PromiseState.Resolved) {
                Debug.LogWarning("The service was already initialized.");
                return isReadyPromise;
            }

            if (isReadyPromise == null) {

                OnInitialize(startupData);

                isReadyPromise =
                    RetrievePriceData()
                    .Then(ProcessPriceData)
                    .Catch(a => {
                        Debug.LogError(a);
                    });
            }
            return isReadyPromise;
        }

        protected virtual void OnInitialize(ServerStartupData startupData) {
        }

        protected abstract IPromise ProcessPriceData(Dictionary<string, ProductData> priceData);

        /// <summary>
        /// This will send a price data request to the server, and return it.
        /// </summary>
        /// <returns>An IPromise on which you can call Then(), Catch() and Final().</returns>
        private IPromise<Dictionary<string, ProductData>> RetrievePriceData() {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Retrieving price data...");

            // The one-time listener is set up before the request is sent.
            var promise = multiplayerService.Reference.ListenOnce<ReceiveProductsListener, Dictionary<string, ProductData>>();
            multiplayerService.Reference.SendProductsRequest(Platform, Currency);
            return promise;
        }

        protected abstract IPromise DoPurchase(StoreProduct product);

        public IPromise Purchase(StoreProduct product) {
            return isReadyPromise.Then(() => DoPurchase(product));
        }


        #region promotional purchases
        /// <summary>
        /// By default there are no promotional purchases, and these members can be overridden.
        /// </summary>
        public virtual bool HasPendingPromotionalPurchase { get { return false; } }
        public virtual bool TriggerPromotionalPurchaseOnNotification { set { } }

        public virtual void TriggerPromotionalPurchases() { }
        #endregion

    }
}
