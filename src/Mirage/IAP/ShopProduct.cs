/*
 * Handles a product bought with in-game resources through the multiplayer server. Purchase first
 * runs HandleCost, which checks the player's balance and shows either an insufficient-funds popup
 * or a confirm dialog. Only after confirmation does BuyProduct send the buy request and wait for
 * one of three outcomes: a shop-item reply, a network error event, or a five-second timeout. The
 * first outcome to fire unregisters the other handlers and settles the promise that Purchase
 * returned.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Obbetro;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.IAP {
    public class ShopProduct : Product {
        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
        private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

        public ShopProduct(string id, ProductConfigData data, DiscountsConfigData discountData = null) : base(id, data, discountData) {
            Cost = data.cost;
            Resource = data.resource;
        }

        public string Resource { get; private set; }
        public int Cost { get; private set; }

        /// <summary>
        /// While a discount is active, DiscountedAmount replaces Cost rather than being subtracted
        /// from it. Example: Cost 100 and an active discount amount of 80 means the player needs 80
        /// of the resource.
        /// </summary>
        private bool CanAfford(out string resource, out int cost) {
            resource = Resource;
            cost = IsDiscounted ? DiscountedAmount : Cost;
            var resourceService = Service<IResourceService>.Instance;
            return resourceService.GetAmount(resource) >= cost;
        }

        /// <summary>
        /// Resolves the given promise when the player confirms, and rejects it on cancel or when
        /// the insufficient-funds button is pressed.
        /// </summary>
        private void HandleCost(Promise promise) {
            string resource;
            int cost;
            if (!CanAfford(out resource, out cost)) {
                string message = localization.Reference.GetString("shop_insufficient");
                string buttonLabel = localization.Reference.GetString("shop_goto_page");
                string resourceLocalized = localization.Reference.GetString("resource-" + resource).ToLower();

                // The localized message and button label both take the lowercased resource name as
                // {0}.
                message = string.Format(message, resourceLocalized);
                buttonLabel = string.Format(buttonLabel, resourceLocalized);

                InfoPopupWindow.ShowButtonOrClose(
                    "Message",
                    message,
                    new ButtonData(buttonLabel, null, () => {
                        // The check is rejected before the navigation happens. "soft" and "hard"
                        // open the matching ShopWindow category, and any other resource opens the
                        // shop window by id.
                        promise.Reject(null);
                        if (resource == "soft") {
                            ShopWindow.Show(ShopCategory.SoftCurrency);
                            return;
                        }

                        if (resource == "hard") {
                            ShopWindow.Show(ShopCategory.HardCurrency);
                            return;
                        }

                        windowService.Reference.Open(WindowID.ShopWindow);
                    }, true, false));
            } else {
                string question = localization.Reference.GetString("shop_confirmquestion");
                string resourceLocalized = localization.Reference.GetString("resource-" + Resource).ToLower();
                // The question takes the resource name as {0} and the cost from CanAfford as {1},
                // so it shows the discounted price when one applies.
                question = string.Format(question, resourceLocalized, cost);
                
                InfoPopupWindow.ShowConfirmOrCancel(
                    "Message",
                    question, 
                    () => promise.Resolve(), 
                    () => promise.Reject(null));
            }
        }

        /// <summary>
        /// Settles the given promise from the server's answer, while a status window bound to that
        /// promise is shown.
        /// </summary>
        private void BuyProduct(Promise promise) {

            // Declared as null first so each lambda can refer to the others when it unregisters
            // them.
            Routine timeoutRoutine = null;
            Action<UserDataUpdate> receiveShopItemCallback = null;
            Action<int, string> networkErrorCallback = null;

            // show status window with specified promise
            StatusWindow.Show(promise, true, 0f, false);

            // displays the error path
            networkErrorCallback = (errorCode, errorMessage) => {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
                timeoutRoutine.Stop();
                multiplayerService.Reference.GetListener<ReceiveShopItemListener>().RemoveCallback(receiveShopItemCallback);
                promise.Reject(new NetworkErrorException(errorCode, errorMessage));
            };
            ObbetroClientEventManager.ErrorEvent += networkErrorCallback;

            // displays the time out path
            timeoutRoutine = Routine.WaitForSeconds(5f, () => {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
                multiplayerService.Reference.GetListener<ReceiveShopItemListener>().RemoveCallback(receiveShopItemCallback);
                promise.Reject(new TimeoutException());
            });

            // displays the succesfull path
            receiveShopItemCallback = (userDataUpdate) => {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
                timeoutRoutine.Stop();
                multiplayerService.Reference.GetListener<ReceiveShopItemListener>().RemoveCallback(receiveShopItemCallback);

                string category = "";
                // Maps the category to an analytics label; every category other than SoftCurrency
                // is reported as "Card Pack".
                switch (Category) {
                    case ShopCategory.Packs:
                        category = "Card Pack";
                        break;
                    case ShopCategory.SoftCurrency:
                        category = "Soft Currency Pack";
                        break;
                    default:
                        category = "Card Pack";
                        break;
                }
                var kongService = Service<KongAnalyticsService>.Instance;
                kongService.EconomyTransaction(category, ProductId, "Store", userDataUpdate);
                promise.Resolve();
            };
            // The reply callback is registered before the request is sent, so a handler is already
            // in place when the answer arrives.
            multiplayerService.Reference.GetListener<ReceiveShopItemListener>().AddCallback(receiveShopItemCallback);

            multiplayerService.Reference.SendBuyProduct(this);
        }

        /// <summary>
        /// A failed cost check rejects the returned promise with null, so cancel and insufficient
        /// funds look the same to callers. Network errors and timeouts reject it with exceptions.
        /// </summary>
        public override Promises.IPromise Purchase() {
            Promise purchasePromise = new Promise();
            Promise isCheckedPromise = new Promise();

            isCheckedPromise.Then(() => {
                BuyProduct(purchasePromise);
            }).Catch(_ => {
                purchasePromise.Reject(null);
            });

            HandleCost(isCheckedPromise);
            return purchasePromise;
        }

    }
}
