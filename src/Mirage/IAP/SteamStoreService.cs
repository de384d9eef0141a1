/*
 * Implements the store for Steam: the platform is "steam", the currency "USD", price strings are
 * made from cent values, and purchases go out as Steam purchase requests through the multiplayer
 * service. Only one purchase may be pending at a time, and purchasePromise and purchasedProduct
 * keep its state between calls.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Shop;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.IAP {
    public class SteamStoreService : StoreService {

        private ServiceReference<UserDataService> userData =
            new ServiceReference<UserDataService>();
        private ServiceReference<KongAnalyticsService> analyticsService =
            new ServiceReference<KongAnalyticsService>();

        private StoreProduct purchasedProduct;
        private Promise purchasePromise;

        protected override string Platform {
            get { return "steam"; }
        }

        protected override string Currency {
            get { return "USD"; }
        }

        protected override void OnInitialize(ServerStartupData startupData) {
        }

        protected override Promises.IPromise ProcessPriceData(System.Collections.Generic.Dictionary<string, ProductData> priceData) {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Processing price data...");
            foreach (string prodId in priceData.Keys) {
                var storeProd = shopService.Reference.GetProduct(prodId) as StoreProduct;
                // Product ids that do not resolve to a StoreProduct are logged and skipped, and
                // the loop goes on.
                if (storeProd == null) {
                    Debug.LogErrorFormat("Received store product id for a product which is not a StoreProduct! ID: {0}", prodId);
                    continue;
                }
                // The price is in cents: 499 becomes "$ 4.99", with N2 giving two decimals.
                storeProd.LocalizedPrizeString = string.Format("{0} {1:N2}", "$", priceData[prodId].price / 100f);
            }
            return Promise.Resolved();
        }

        protected override Promises.IPromise DoPurchase(StoreProduct product) {
            // A new purchase is refused while the previous promise is neither resolved nor
            // rejected.
            if (purchasePromise != null &&
                purchasePromise.CurState != PromiseState.Resolved &&
                purchasePromise.CurState != PromiseState.Rejected) {
                Debug.LogError("Can't do 2 purchases at the same time!");
                return Promise.Rejected(new Exception("Can't do 2 purchases at the same time!"));
            }

            purchasePromise = new Promise();
            analyticsService.Reference.StartPurchase(product, 1);
            Pelsara.Mirage.UI.Windows.StatusWindow.Show(purchasePromise, true, 0f, true);
            purchasedProduct = product;
            // A failure from the one-time request listener rejects purchasePromise.
            multiplayerService.Reference
                .ListenOnce<SteamStoreRequestListener, bool>()
                .Then(successfull => {
                })
                .Catch(exc => {
                    purchasePromise.Reject(exc);
                });
            multiplayerService.Reference.SendSteamPurchaseRequest(product);
            return purchasePromise;
        }
    }
}
