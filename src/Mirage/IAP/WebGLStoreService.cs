/*
 * Runs the store service for the WebGL build. Prices come straight from the server's price data,
 * and each purchase is passed as JSON to a scene hook that calls into the page. The hook's
 * completion event settles the single purchase promise in flight. A one-shot listener for the
 * server's store item message records a successful purchase in analytics.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.Windows;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.IAP
{
	public class WebGLStoreService : StoreService
	{
		ServiceReference<UserDataService> userData;
		ServiceReference<MultiplayerService> multiplayer;
		ServiceReference<KongAnalyticsService> analyticsService;
		WebGLStoreServiceHook hook;

		public WebGLStoreService(WebGLStoreServiceHook hook)
		{
			this.hook = hook;
			// Subscribed once here; the handler settles whichever purchasePromise is current when
			// the page reports back.
			this.hook.OnPurchaseCompleted += (successfull, message) =>
			{
				if(successfull)
				{
					purchasePromise.Resolve();
				}
				else
				{
					purchasePromise.Reject(new Exception(message));
				}
			};
		}

		protected override string Platform
		{
			get
			{
				return "kongregate";
			}
		}

		protected override string Currency
		{
			get
			{
				return "KRED";
			}
		}

		protected override void OnInitialize(ServerStartupData startupData)
		{
			hook.Initialize();
		}

		protected override IPromise ProcessPriceData(Dictionary<string, ProductData> priceData)
		{
			Debug.LogFormat("<color=#ff00ff>{0}</color>", "Processing price data...");

			foreach (var id in priceData.Keys)
			{
				var product = shopService.Reference.GetProduct(id) as StoreProduct;
				if (product == null)
				{
					Debug.LogErrorFormat("Received store product id for a product which is not a StoreProduct! ID: {0}", id);
					continue;
				}

				// The price is shown as K followed by the server price, so 50 becomes "K 50".
				product.LocalizedPrizeString = string.Format("{0} {1}", "K", priceData[id].price);
			}

			return Promises.Promise.Resolved();
		}

		private Promise purchasePromise;
		protected override IPromise DoPurchase(StoreProduct product)
		{
			// Only one purchase may be in flight, because the hook event settles this one shared
			// promise.
			if (purchasePromise != null && purchasePromise.CurState == PromiseState.Pending)
			{
				Debug.LogError("Can't do 2 purchases at the same time!");
				return Promises.Promise.Rejected(new Exception("Can't do 2 purchases at the same time!"));
			}

			purchasePromise = new Promise();

			analyticsService.Reference.StartPurchase(product, 1);
			StatusWindow.Show(purchasePromise, true);
			WebGLPurchase webGLPurchase = new WebGLPurchase
			{
				productId = product.ProductId,
				productName = product.Title,
				uid = userData.Reference.UserData.UserID
			};

			System.Action cancelCallback;
			// The server's store item message only drives analytics; the purchase promise is
			// settled by the hook's completion event.
			multiplayer.Reference.ListenOnce<ReceiveStoreItemListener, ReceiveStoreItemData>(out cancelCallback).Then((receiveStoreItemData) =>
			{
				analyticsService.Reference.PurchaseSuccessful(product);
				analyticsService.Reference.EconomyTransaction("IAP", product.Title, "Store", receiveStoreItemData.userDataUpdate);
			});

			hook.DoPurchase(JsonUtility.ToJson(webGLPurchase));

			// On failure the one-shot listener is cancelled, so a late store item message is not
			// counted as a success.
			return purchasePromise.Catch((exc) =>
			{
				analyticsService.Reference.PurchaseUnsuccessful(exc.Message);
				cancelCallback.Invoke();
			});
		}

		private class WebGLPurchase
		{
			public string productId;
			public string productName;
			public string uid;
		}
	}
}
