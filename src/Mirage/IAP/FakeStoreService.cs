/*
 * A store service for the "steam" platform in USD whose prices and purchases go through the
 * multiplayer service. Prices are shown as "K" followed by the server price. A purchase sends the
 * lowercased product id as a receipt. SendReceipt hooks a network-error handler and a store-item
 * listener, sends the request, and settles its promise from whichever fires first, unhooking both.
 * ProcessPurchase also forwards the outcome to a promise held in pendingPurchases for the product
 * id, if there is one. AddPendingPurchase records such a promise and drops it once it settles.
 */
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Shop;
using Pelsara.Obbetro;
using Promises;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Pelsara.Mirage.IAP
{
    public class FakeStoreService : StoreService
    {
        ServiceReference<KongAnalyticsService> analyticsService;
        
        /// <summary>
        /// Promises keyed by store product id. An entry is removed when its promise resolves or
        /// rejects.
        /// </summary>
        Dictionary<string, Promise> pendingPurchases = new Dictionary<string, Promise>();

        protected override string Platform => "steam";

        protected override string Currency => "USD";

        protected override void OnInitialize(ServerStartupData startupData)
        {
        }

        protected override IPromise ProcessPriceData(Dictionary<string, ProductData> priceData)
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Processing price data...");
            foreach(string key in priceData.Keys)
            {
                // Keys with no product, or whose product is not a StoreProduct, are logged and
                // skipped.
                StoreProduct product = shopService.Reference.GetProduct(key) as StoreProduct;
                if(product == null)
                {
                    Debug.LogErrorFormat("Received store product id for a product which is not a StoreProduct! ID: {0}", key);
                    continue;
                }
                // For example, a price of 4.99 is shown as "K 4.99".
                product.LocalizedPrizeString = string.Format("{0} {1}", "K", priceData[key].price);
            }
            return Promise.Resolved();
        }

        protected override IPromise DoPurchase(StoreProduct product)
        {
            Promise completionPromise = new Promise();
            ProcessPurchase(product);
            return completionPromise;
        }

        void ProcessPurchase(StoreProduct product)
        {
            Promise pendingPromise;
            // Only a product with a pending promise gets its outcome forwarded. Otherwise
            // verification runs and its result is not observed here.
            if(pendingPurchases.TryGetValue(product.ProductId, out pendingPromise))
            {
                Action resolve = () =>
                {
                    // Guards against settling twice: a promise already resolved or rejected
                    // elsewhere is left alone, and its state is logged.
                    if (pendingPromise.CurState == PromiseState.Pending)
                    {
                        pendingPromise.Resolve();
                    }
                    else
                    {
                        Debug.LogErrorFormat("The promise was already {0} by some other process!", pendingPromise.CurState.ToString());
                    }
                };
                Action<Exception> reject = (exception) =>
                {
                    if (pendingPromise.CurState == PromiseState.Pending)
                    {
                        pendingPromise.Reject(exception);
                    }
                    else
                    {
                        Debug.LogErrorFormat("The promise was already {0} by some other process!", pendingPromise.CurState.ToString());
                    }
                };
                VerifyReceipt(product)
                    .Then(resolve)
                    .Catch(reject);
            }
            else
            {
                VerifyReceipt(product);
            }
        }

        IPromise VerifyReceipt(StoreProduct product)
        {
            // The receipt carries only the lowercased product id, so "Gems_Pack" becomes
            // "gems_pack".
            ReceiptData receiptData = new ReceiptData(product.ProductId.ToLower());
            // ReceiptFailed only logs the exception, and ReceiptVerified returns an already
            // resolved promise.
            return SendReceipt(receiptData, product)
                .Catch((exception) => ReceiptFailed(product, exception))
                .Then((receiveStoreItemData) => ReceiptVerified(receiveStoreItemData, product));
        }

        public IPromise<ReceiveStoreItemData> SendReceipt(ReceiptData receipt, StoreProduct product)
        {
            Promise<ReceiveStoreItemData> completionPromise = new Promise<ReceiveStoreItemData>();

            // Both start as null so each lambda can refer to itself and to the other when
            // unsubscribing.
            Action<ReceiveStoreItemData> receiveStoreItemCallback = null;
            Action<int, string> networkErrorCallback = null;

            networkErrorCallback = (errorCode, errorMessage) =>
            {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
                multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().RemoveCallback(receiveStoreItemCallback);

                completionPromise.Reject(new NetworkErrorException(errorCode, errorMessage));
            };

            receiveStoreItemCallback = (receiveStoreItemData) =>
            {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
                multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().RemoveCallback(receiveStoreItemCallback);

                completionPromise.Resolve(receiveStoreItemData);
            };

            // Both handlers are hooked before the request is sent, so neither a reply nor an error
            // can be missed.
            ObbetroClientEventManager.ErrorEvent += networkErrorCallback;
            multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().AddCallback(receiveStoreItemCallback);
            multiplayerService.Reference.SendStorePurchase(receipt);

            return completionPromise;
        }

        private IPromise ReceiptVerified(ReceiveStoreItemData receiveStoreItemData, StoreProduct product)
        {
            return Promise.Resolved();
        }

        private void ReceiptFailed(StoreProduct product, Exception exception)
        {
            Debug.Log("Sending fake purchase failed: " + exception);
        }

        /// <summary>
        /// Dictionary.Add throws if this id already has a pending promise. The entry is removed
        /// when the promise resolves or rejects.
        /// </summary>
        private void AddPendingPurchase(Promise promise, string storeId)
        {
            pendingPurchases.Add(storeId, promise);
            promise.Then(() => pendingPurchases.Remove(storeId))
                .Catch((_) => pendingPurchases.Remove(storeId));
        }
    }
}
