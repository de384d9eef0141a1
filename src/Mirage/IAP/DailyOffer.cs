/*
 * A shop product bought with an in-game resource, sold by its index in the daily offer list over
 * the multiplayer connection. Subclasses fix the offer type and may fill in the title in
 * OnInitialize, which Initialize runs. Purchase registers a network-error handler, a five-second
 * timeout and a card-item listener, then sends the buy request. Whichever of the three fires first
 * unregisters the others and settles the returned promise. Offers sort by index through CompareTo.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Shop;
using Pelsara.Obbetro;
using Promises;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Pelsara.Mirage.IAP
{
    public abstract class DailyOffer : IProduct, IComparable
    {
        private ServiceReference<MultiplayerService> multiplayerService;
        /// <summary>
        /// Position of the offer in the server's list. It is sent with the buy request and is the
        /// only sort key.
        /// </summary>
        private int offerIndex;
        
        public abstract Multiplayer.Socket.MessageData.DailyOfferType OfferType { get; }

        public DailyOffer(int offerIndex, string productId, int cost, string resource, bool maxReached)
        {
            this.offerIndex = offerIndex;
            ProductId = productId;
            Cost = cost;
            Resource = resource;
            MaxReached = maxReached;
        }

        public string ProductId { get; private set; }
        public string Title { get; protected set; }
        public string Resource { get; private set; }
        public string Description { get; private set; }
        public int Cost { get; private set; }

        public List<Reward> Rewards { get; private set; }

        /// <summary>
        /// These are fixed IProduct answers: a consumable pack with no limit, expiry, discount or
        /// boost.
        /// </summary>
        public ProductType ProductType => ProductType.Consumable;
        public ShopCategory Category => ShopCategory.Packs;
        public bool Limited => false;
        public DateTime Expiration => default(DateTime);
        public bool MaxReached { get; private set; }
        public bool IsDiscounted => false;
        public string DiscountLabel => string.Empty;
        public int DiscountedAmount => 0;
        public bool IsBoosted => false;
        public string BoostLabel => string.Empty;
        public int BoostedAmount => 0;

        public bool IsDeck { get; private set; }

        public void Initialize()
        {
            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        public void Update(IProduct product)
        {
        }

        public IPromise Purchase()
        {
            Promise promise = new Promise();
            // Declared before the callbacks so they can capture it. It is assigned before the buy
            // request is sent, so the error and reply callbacks can stop it.
            Routine timeoutRoutine = null;

            void networkErrorCallback(int errorCode, string errorMessage)
            {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
                timeoutRoutine.Stop();
                promise.Reject(new NetworkErrorException(errorCode, errorMessage));
                multiplayerService.Reference.GetListener<ReceiveCardItemListener>().RemoveCallback(receiveCardOfferBoughtCallback);
            }

            ObbetroClientEventManager.ErrorEvent += networkErrorCallback;

            // After 5 seconds with no reply or error, the promise is rejected with a
            // TimeoutException and both other handlers are unhooked.
            timeoutRoutine = Routine.WaitForSeconds(5, () =>
            {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
                promise.Reject(new TimeoutException());
                multiplayerService.Reference.GetListener<ReceiveCardItemListener>().RemoveCallback(receiveCardOfferBoughtCallback);
            });

            // This is the success path: it stops the timeout, unhooks both handlers, records the
            // transaction and resolves the promise.
            void receiveCardOfferBoughtCallback(UserDataUpdate userDataUpdate)
            {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
                timeoutRoutine.Stop();

                multiplayerService.Reference.GetListener<ReceiveCardItemListener>().RemoveCallback(receiveCardOfferBoughtCallback);

                // Each resource change is copied into a new dictionary, and a fresh UserDataUpdate
                // built from it is what analytics receives.
                Dictionary<string, DataUpdate> resourceChanges = new Dictionary<string, DataUpdate>();
                userDataUpdate.ForEachResourceChange((resourceId, dataUpdate) =>
                {
                    resourceChanges[resourceId] = dataUpdate;
                });
                UserDataUpdate updateData = new UserDataUpdate(resourceChanges);
                KongAnalyticsService analytics = Service<KongAnalyticsService>.Instance;
                // Logged with the type-based name (for example "Card Offer"), the product id and
                // "Store".
                analytics.EconomyTransaction(OfferType.ToString() + " Offer", ProductId, "Store", updateData);

                promise.Resolve();
            }

            // The listener is attached before the request goes out, so a reply cannot arrive with
            // no callback in place.
            multiplayerService.Reference.GetListener<ReceiveCardItemListener>().AddCallback(receiveCardOfferBoughtCallback);
            multiplayerService.Reference.SendBuyCardOffer(offerIndex);

            return promise;
        }

        public int CompareTo(object arg)
        {
            // Anything that is not a DailyOffer, null included, compares as equal (0). Otherwise
            // the lower index sorts first, so index 2 comes before index 5.
            DailyOffer other = arg as DailyOffer;
            if (other == null)
            { 
                return 0;
            }
            return offerIndex.CompareTo(other.offerIndex);
        }
    }
}
