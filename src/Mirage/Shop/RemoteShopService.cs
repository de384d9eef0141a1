/*
 * Holds the shop's product catalog keyed by product id and tracks which offers the player has
 * already seen. Initialize builds the catalog once from the startup shop config, drops the ids
 * excluded for mobile and starts listening for user-product updates. Those updates replace daily
 * offers, remove purchased consumables and refresh or drop timed offers. An offer counts as new
 * when a fingerprint string of the current catalog differs from the one last saved to PlayerPrefs
 * by the matching Update...Seen call. The catalog is null until Initialize runs, so every other
 * method depends on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Timers;
using UnityEngine;

namespace Pelsara.Mirage.Shop
{
    public class RemoteShopService : IShopService
    {
        /// <summary>
        /// PlayerPrefs keys holding the last-seen fingerprints for timed offers and for card
        /// offers.
        /// </summary>
        const string PREFS_SHOPOFFERS = "shownshopoffers";
        const string PREFS_CARDS = "showncardoffers";

        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
        private ServiceReference<TimerService> timerService = new ServiceReference<TimerService>();

        private bool initialized;

        Dictionary<string, IProduct> productIdToProduct;

        private DateTime serverTime;

        public DateTime ServerTime => serverTime;

        public RemoteShopService()
        {

        }

        public void Initialize(ServerStartupData startupData)
        {
            // A second call only logs a warning; the catalog and listener are set up once.
            if (initialized)
            {
                Debug.LogWarning("The service was already initialized.");
                return;
            }

            multiplayerService.Reference.GetListener<ReceiveUserProductsListener>().AddCallback(OnUserProductsReceived);

            productIdToProduct = new Dictionary<string, IProduct>();

            foreach (var item in startupData.ShopConfig.Values)
            {
                // A later config entry with the same ProductId replaces the earlier one; each
                // product is initialized as it is added.
                productIdToProduct[item.ProductId] = item;
                item.Initialize();
            }

            string suffix = string.Empty;
            suffix = "mobile";
            // The config string is split on commas with no trimming, e.g. "a,b" yields ids a and
            // b; ids not in the catalog are skipped.
            string[] productsToExclude = GeneralConfig.GetStringFromConfig(string.Format("exclude-on-{0}", suffix)).Split(',');

            for (int i = 0; i < productsToExclude.Length; i++)
            {
                if (!productIdToProduct.ContainsKey(productsToExclude[i])) continue;
                productIdToProduct.Remove(productsToExclude[i]);
            }
            // Taken from the local clock at initialization.
            serverTime = DateTime.Now;
            initialized = true;
        }

        void OnUserProductsReceived(DailyOffer[] cardOffers, IProduct[] updatedTimedOffers, string[] purchasedConsumableIds)
        {
            // Existing daily offers are copied to an array before removal so the dictionary is not
            // changed while being enumerated; the incoming card offers then take their place,
            // skipping null entries.
            DailyOffer[] dailyProductsToRemove = productIdToProduct.Values.OfType<DailyOffer>().ToArray();
            for (int i = 0; i < dailyProductsToRemove.Length; i++)
            {
                productIdToProduct.Remove(dailyProductsToRemove[i].ProductId);
            }

            for (int i = 0; i < cardOffers.Length; i++)
            {
                if (cardOffers[i] == null) continue;
                productIdToProduct[cardOffers[i].ProductId] = cardOffers[i];
                cardOffers[i].Initialize();
            }

            // Purchased consumables leave the catalog whatever kind of product they are.
            for (int i = 0; i < purchasedConsumableIds.Length; i++)
            {
                if (productIdToProduct.ContainsKey(purchasedConsumableIds[i]))
                {
                    productIdToProduct.Remove(purchasedConsumableIds[i]);
                }
            }

            TimerService timerService = Service<TimerService>.Instance;

            // Purchased timed offers are skipped. Those ending less than 10 seconds after the
            // current server time are removed (e.g. 5 s left), and the rest update the matching
            // catalog entry in place. Timed offers not already in the catalog are not added.
            for (int i = 0; i < updatedTimedOffers.Length; i++)
            {
                IProduct timedProduct = updatedTimedOffers[i];

                if (purchasedConsumableIds.Contains(timedProduct.ProductId)) 
                    continue;
                
                if ((timedProduct.Expiration - timerService.CurrentServerTime).TotalSeconds < 10)
                {
                    productIdToProduct.Remove(timedProduct.ProductId);
                }
                else if (productIdToProduct.ContainsKey(timedProduct.ProductId))
                {
                    productIdToProduct[timedProduct.ProductId].Update(timedProduct);
                }
            }   
        }

        public void RemoveProduct(IProduct product)
        {
            // Removing an id that is not present does nothing.
            productIdToProduct.Remove(product.ProductId);
        }

        public IProduct GetProduct(string productId)
        {
            // Returns null for an unknown id.
            IProduct returnedOffer = null;
            productIdToProduct.TryGetValue(productId, out returnedOffer);
            return returnedOffer;
        }

        public IProduct[] GetAllProducts()
        {
            return productIdToProduct.Values.ToArray();
        }

        public List<T> GetAllProducts<T>() where T : IProduct
        {
            return productIdToProduct.Values.OfType<T>().ToList();
        }

        public void BuyShopItem(string packageId)
        {
            multiplayerService.Reference.SendBuyShopItem(packageId);
        }

        string GetOfferString()
        {
            // Fingerprint of unexpired products: each ProductId followed by its expiration's short
            // date string, concatenated in the catalog's enumeration order.
            string offerString = string.Empty;
            IProduct[] productInPlayerPrefs = GetAllProducts();

            for (int i = 0; i < productInPlayerPrefs.Length; i++)
            {
                if (productInPlayerPrefs[i].Expiration >= timerService.Reference.CurrentServerTime)
                {
                    offerString += productInPlayerPrefs[i].ProductId + productInPlayerPrefs[i].Expiration.ToShortDateString();
                }
            }
            return offerString;
        }

        string GetCardsString()
        {
            string cardsString = string.Empty;
            List<DailyOffer> dailyOffers = GetAllProducts<DailyOffer>();
            // Sorted first so the fingerprint follows the offers' sort order, not the catalog's
            // order.
            dailyOffers.Sort();

            for (int i = 0; i < dailyOffers.Count; i++)
            {
                cardsString += dailyOffers[i].ProductId;
            }
            return cardsString;
        }

        public bool HasNewOffers()
        {
            return HasNewCardOffersAvailable() || HasNewTimedProductsAvailable();
        }

        public bool HasNewTimedProductsAvailable()
        {
            string keepTrackPlayerPrefs = PlayerPrefs.GetString(PREFS_SHOPOFFERS, string.Empty);
            string offerString = GetOfferString();

            // An empty fingerprint never counts as new; otherwise any difference from the saved
            // string, including an offer disappearing, counts as new, and the card-offer check
            // below works the same way.
            if (string.IsNullOrEmpty(offerString))
            {
                return false;
            }

            return keepTrackPlayerPrefs != offerString;
        }

        public bool HasNewCardOffersAvailable()
        {
            string cardsSeenPlayerPrefs = PlayerPrefs.GetString(PREFS_CARDS, string.Empty);
            string cardsString = GetCardsString();

            if (string.IsNullOrEmpty(cardsString))
            {
                return false;
            }

            return cardsSeenPlayerPrefs != cardsString;
        }

        public void UpdateTimedProductsSeen()
        {
            // Saving the current fingerprint makes HasNewTimedProductsAvailable false until the
            // offers change.
            PlayerPrefs.SetString(PREFS_SHOPOFFERS, GetOfferString());
        }

        public void UpdateCardOffersSeen()
        {
            PlayerPrefs.SetString(PREFS_CARDS, GetCardsString());
        }
    }
}
