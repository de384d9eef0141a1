/*
 * Runs the store service on Unity IAP. Price data from the server registers each store product as
 * a consumable, and Unity IAP initialization then fills tables mapping store ids to shop products
 * and to Unity products. A purchase goes from InitiatePurchase through verification of the receipt
 * by the game server, and only then is the transaction confirmed. Each store id has one promise
 * that ties a purchase request to the store's asynchronous callbacks. Apple promotional purchases
 * are intercepted and held until the game asks to continue them.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.External;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro;
using Promises;
using UnityEngine;
using UnityEngine.Purchasing;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.Multiplayer.Socket;

namespace Pelsara.Mirage.IAP
{
	public class UnityIAPStoreService : StoreService, IStoreListener
	{
		ServiceReference<KongAnalyticsService> analyticsService;
		/// <summary>
		/// Static, so the controller and extensions obtained at initialization are shared by every
		/// instance of this service.
		/// </summary>
		private static IStoreController storeController { get; set; }
		private static IExtensionProvider extensionProvider { get; set; }
		const string platform = "google";
		protected override string Platform { get { return platform; } }
		protected override string Currency { get { return "USD"; } }
		
		/// <summary>
		/// Both tables are keyed by StoreProductId and filled together in OnInitialized;
		/// DoPurchase, ProcessPurchase and the receipt handlers read them.
		/// </summary>
		private readonly Dictionary<string, StoreProduct> storeProductByStoreId = new Dictionary<string, StoreProduct>();
		private readonly Dictionary<string, UnityEngine.Purchasing.Product> unityProductByStoreId = new Dictionary<string, UnityEngine.Purchasing.Product>();
		/// <summary>
		/// Holds one pending purchase promise per store id; an entry lasts only until its promise
		/// settles.
		/// </summary>
		private readonly Dictionary<string, Promise> pendingPurchases = new Dictionary<string, Promise>();

		#region INIT
		private Promise unityIapServiceInitializePromise;
		private IAppleExtensions appleExtensions;
		/// <summary>
		/// Set when Apple reports a promotional purchase and cleared when that purchase is
		/// continued.
		/// </summary>
		private bool pendingPromotedPurchase = false;
		private bool triggerPromotionalPurchaseOnNotification = false;

		public override bool TriggerPromotionalPurchaseOnNotification { set { triggerPromotionalPurchaseOnNotification = value; } }
		public override bool HasPendingPromotionalPurchase { get { Debug.Log("HasPendingPromotionalPurchase = " + pendingPromotedPurchase); return pendingPromotedPurchase; } }

		protected override IPromise ProcessPriceData(Dictionary<string, ProductData> priceData)
		{
			// Initialization runs once; later calls reuse the same promise, each wrapped in a 5
			// second timeout.
			if (unityIapServiceInitializePromise != null)
			{
				return unityIapServiceInitializePromise.Timeout(5f);
			}

			Debug.LogFormat("<color=#ff00ff>{0}</color>", "Fetching price data from store...");
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (var id in priceData.Keys)
			{
				var product = shopService.Reference.GetProduct(id) as StoreProduct;
				if (product == null)
				{
					Debug.LogErrorFormat("Received store product id for a product which is not a StoreProduct! ID: {0}", id);
					continue;
				}

				// Each shop product is initialized with its store link, and that same link is
				// registered with Unity IAP as a consumable.
				product.Initialize(priceData[id].link);
				builder.AddProduct(priceData[id].link, ProductType.Consumable);
			}

			unityIapServiceInitializePromise = new Promise();
			// Apple promotional purchases go to OnPromotionalPurchase and do not proceed until
			// ContinuePromotionalPurchases is called.
			builder.Configure<IAppleConfiguration>().SetApplePromotionalPurchaseInterceptorCallback(OnPromotionalPurchase);
			Debug.Log("Setting Apple promotional purchase interceptor callback");
			// The result arrives later in OnInitialized or OnInitializeFailed, which settle the
			// promise created above.
			UnityPurchasing.Initialize(this, builder);
			return unityIapServiceInitializePromise.Timeout(5f);
		}

		void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.LogFormat("<color=#ff00ff>{0}</color>", "Processing price data...");
			storeController = controller;
			extensionProvider = extensions;
            
            appleExtensions = extensions.GetExtension<IAppleExtensions>();

			// Walks every StoreProduct in the shop, not only those named in the price data. A
			// product with no store id, or with no matching Unity IAP product, is removed from the
			// shop.
			var allProducts = shopService.Reference.GetAllProducts().OfType<StoreProduct>();
			foreach (var product in allProducts)
			{
				if (product.StoreProductId == null)
				{
					Debug.LogErrorFormat("StoreID not set for {0} ID: {1}", product.Title, product.ProductId);
					shopService.Reference.RemoveProduct(product);
					continue;
				}

				var unityProduct = controller.products.WithID(product.StoreProductId);
				if (unityProduct == null)
				{
					Debug.LogErrorFormat("StoreID not found in External Store for {0} ID: {1}", product.Title, product.ProductId);
					shopService.Reference.RemoveProduct(product);
					continue;
				}

				product.LocalizedPrizeString = unityProduct.metadata.localizedPriceString;
				// Dictionary.Add throws if two products share a StoreProductId.
				storeProductByStoreId.Add(product.StoreProductId, product);
				unityProductByStoreId.Add(product.StoreProductId, unityProduct);
			}

			// The state check avoids settling a promise that has already been settled elsewhere.
			if (unityIapServiceInitializePromise.CurState == PromiseState.Pending)
			{
				unityIapServiceInitializePromise.Resolve();
			}
		}

		void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogFormat("Unity IAP initialisation failed with following error: {0}", error.ToString());
			// Clears the base class's ready promise and rejects initialization, using the failure
			// reason as the message.
			isReadyPromise = null;
			unityIapServiceInitializePromise.Reject(new System.Exception(error.ToString()));
		}
		#endregion

		#region PURCHASE

		protected override IPromise DoPurchase(StoreProduct product)
		{
			Promise promise = new Promise();

			try
			{
				// The indexer throws when the product was never mapped in OnInitialized; the catch
				// below turns that into a rejected promise and an analytics failure.
				var unityProduct = unityProductByStoreId[product.StoreProductId];
				if (unityProduct != null && unityProduct.availableToPurchase)
				{
					analyticsService.Reference.StartPurchase(product, 1);
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", unityProduct.definition.storeSpecificId));
					// Registered before InitiatePurchase so that ProcessPurchase or
					// OnPurchaseFailed can find it. Buying the same store id again while a
					// purchase is pending makes Add throw, and the catch handles it.
					AddPendingPurchase(promise, product.StoreProductId);
					storeController.InitiatePurchase(unityProduct);
				}
				else
				{
					analyticsService.Reference.PurchaseUnsuccessful("product not found or available");
					var exceptionMe = "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase";
					Debug.Log(exceptionMe);
					promise.Reject(new System.Exception(exceptionMe));
				}
			}
			catch (System.Exception ex)
			{
				analyticsService.Reference.PurchaseUnsuccessful(ex.Message);
				promise.Reject(ex);
			}

			return promise;
		}

		PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs args)
		{
			return ProcessPurchase(args.purchasedProduct);
		}

		private PurchaseProcessingResult ProcessPurchase(UnityEngine.Purchasing.Product unityProduct)
		{
			if (storeProductByStoreId.TryGetValue(unityProduct.definition.id, out var product))
			{
				Promise pendingPromise;
				// A pending promise exists only for purchases started through DoPurchase.
				// Purchases that arrive any other way, such as continued promotional ones, are
				// still verified, but nothing waits on the result.
				if (pendingPurchases.TryGetValue(unityProduct.definition.id, out pendingPromise))
				{
					System.Action successCallback = delegate()
					{
						// These state checks guard against a promise that is already settled, for
						// example by OnPurchaseFailed.
						if (pendingPromise.CurState == PromiseState.Pending)
						{
							pendingPromise.Resolve();
						}
						else
						{
							Debug.LogErrorFormat("The promise was already {0} by some other process!", pendingPromise.CurState.ToString());
						}
					};

					System.Action<System.Exception> failCallback = delegate(System.Exception exception)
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

					VerifyReceipt(product, unityProduct).Then(successCallback).Catch(failCallback);
				}
				else
				{
					VerifyReceipt(product, unityProduct);
				}
				// Pending keeps the transaction open in Unity IAP until ReceiptVerified calls
				// ConfirmPendingPurchase, so an unverified purchase is not finished.
				return PurchaseProcessingResult.Pending;
			}

			analyticsService.Reference.PurchaseUnsuccessful("Unrecognized product");
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", unityProduct.definition.id));
			// Complete ends the transaction for a product this service does not recognize, so
			// Unity IAP stops reporting it.
			return PurchaseProcessingResult.Complete;
		}

		void IStoreListener.OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
		{
			// The dictionary entry itself is removed by the Catch handler attached in
			// AddPendingPurchase once this promise rejects.
			if (pendingPurchases.TryGetValue(product.definition.id, out var pendingPromise))
			{
				if (pendingPromise.CurState == PromiseState.Pending)
				{
					pendingPromise.Reject(new PurchaseFailureException(failureReason));
				}
				else
				{
					Debug.LogErrorFormat("The promise was already {0} by some other process!", pendingPromise.CurState.ToString());
				}
			}
			
			analyticsService.Reference.PurchaseUnsuccessful(failureReason.ToString());
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}

		private IPromise VerifyReceipt(StoreProduct storeProduct, UnityEngine.Purchasing.Product unityProduct)
		{
			ReceiptData receipt = null;
			UnityReceiptData unityReceiptData = null;
			// If the receipt JSON does not parse, receipt stays null and is still sent to the
			// server.
			if (JsonWrapper.FromJson<UnityReceiptData>(unityProduct.receipt, ref unityReceiptData))
			{
				// Receipt entries are looked up by the lower-cased shop ProductId.
				receipt = unityReceiptData.GetReceiptData(storeProduct.ProductId.ToLower());
			}

			return SendReceipt(receipt, storeProduct).Then((receiveStoreItemData) => ReceiptVerified(receiveStoreItemData, storeProduct)).Catch((exc) => ReceiptFailed(storeProduct, exc));
		}

		private IPromise<ReceiveStoreItemData> SendReceipt(ReceiptData receipt, StoreProduct product)
		{
			Promise<ReceiveStoreItemData> promise = new Promise<ReceiveStoreItemData>();

			// Both are declared as null first so that each handler can refer to the other and
			// unsubscribe both.
			System.Action<int, string> networkErrorCallback = null;
			System.Action<ReceiveStoreItemData> receiveStoreItemCallback = null;

			// Any client error event raised while waiting rejects the purchase. Whichever handler
			// fires first removes both, so the promise settles only once.
			networkErrorCallback = delegate(int errorCode, string errorMessage)
			{
				ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
				multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().RemoveCallback(receiveStoreItemCallback);
				promise.Reject(new NetworkErrorException(errorCode, errorMessage));
			};

			receiveStoreItemCallback = (receiveStoreItemData) =>
			{
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
				multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().RemoveCallback(receiveStoreItemCallback);
				promise.Resolve(receiveStoreItemData);
			};

			ObbetroClientEventManager.ErrorEvent += networkErrorCallback;
			multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().AddCallback(receiveStoreItemCallback);
			// The handlers are attached before sending, so a fast reply is not missed.
			multiplayerService.Reference.SendStorePurchase(receipt);
            
			return promise;
		}

		private IPromise ReceiptVerified(ReceiveStoreItemData receiveStoreItemData, StoreProduct product)
		{
			if (unityProductByStoreId.TryGetValue(product.ProductId, out var unityProduct))
			{
				Debug.Log("SENDING KONG ANALYTICS: PURCHASE SUCCESS");
				analyticsService.Reference.PurchaseSuccessful(product, unityProduct);
			}
			else
			{
				Debug.LogError("COULD NOT SEND KONG ANALYTICS FOR RECEIPT SUCCESS! NO UNITY PRODUCT WITH PRODUCT ID:" + product.ProductId);
			}
			
			analyticsService.Reference.EconomyTransaction("IAP", product.Title, "Store", receiveStoreItemData.userDataUpdate);

			// Confirms each product id the server returned; ids the controller does not know are
			// skipped and stay pending.
			for (int i = 0; i < receiveStoreItemData.products.Length; i++)
			{
				var purchasedProduct = storeController.products.WithID(receiveStoreItemData.products[i]);

				if (purchasedProduct != null)
				{
					storeController.ConfirmPendingPurchase(purchasedProduct);
				}
			}

			return Promise.Resolved();
		}

		private void ReceiptFailed(StoreProduct product, System.Exception exception)
		{
			if (unityProductByStoreId.TryGetValue(product.ProductId, out var unityProduct))
			{
				Debug.Log("SENDING KONG ANALYTICS: RECEIPT FAIL");
				analyticsService.Reference.PurchaseReceiptFailed(product, unityProduct);
			}
			else
			{
				Debug.LogError("COULD NOT SEND KONG ANALYTICS FOR RECEIPT FAIL! NO UNITY PRODUCT WITH PRODUCT ID:" + product.ProductId);
			}
		}

		private void AddPendingPurchase(Promise promise, string storeId)
		{
			// Removing the entry on both resolve and reject frees the store id for another
			// purchase.
			pendingPurchases.Add(storeId, promise);
			promise.Then(delegate() { pendingPurchases.Remove(storeId); }).Catch(delegate(System.Exception _) { pendingPurchases.Remove(storeId); });
		}
		#endregion

		#region Get Promoted

		private void OnPromotionalPurchase(UnityEngine.Purchasing.Product product)
		{
			Debug.Log("OnPromotionalPurchase: " + product.definition.id);
			// Recorded first, so a later TriggerPromotionalPurchases call can continue the
			// purchase when immediate triggering is off.
			pendingPromotedPurchase = true;
			if(triggerPromotionalPurchaseOnNotification && HasPendingPromotionalPurchase)
			{
				TriggerPromotionalPurchases();
			}
		}
		public override void TriggerPromotionalPurchases()
		{
			Debug.Log("TriggerPromotionalPurchases?");
			if(HasPendingPromotionalPurchase)
			{
				Debug.Log("TriggerPromotionalPurchases triggered");
				// Cleared before continuing, so repeated calls continue the held purchases only
				// once. If no Apple extension was obtained in OnInitialized, the flag is cleared
				// and nothing is continued.
				pendingPromotedPurchase = false;
				if (appleExtensions != null)
				{
					appleExtensions.ContinuePromotionalPurchases();
				}
			}
		}
		#endregion

	}
}
