/*
 * Runs the shop window. On show it hides the tab panel and asks the multiplayer service for the
 * user's products, and only when they arrive does it build the pages and move to the active tab.
 * activeTabIndex is shared state: the static Show methods and tab changes set it, and it indexes
 * the renderer's active pages. The window also listens for purchase results and plays the reward
 * screen, then returns to the shop, a remembered window or the main menu. Store purchases that
 * arrive during gameplay are queued in PendingStoreitemData, and a popup is shown instead.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Generic;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using Pelsara.Mirage.UI.Windows.Shop;
using Promises;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class ShopWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnWindowFocus, IOnWindowHide, IOnBackButtonPressed
    {
        /// <summary>
        /// Raised with the new page index whenever the user switches shop tab.
        /// </summary>
        public event Action<int> OnShopTabChangedEvent;
        void DispatchShopPageChangedEvent(int newTabIndex) {
            if (OnShopTabChangedEvent != null) {
                OnShopTabChangedEvent(newTabIndex);
            }
        }
        private int activeTabIndex = 0;

        // Prefab references
        [SerializeField] private TextButtonSubPrefab backButton = null;
        [SerializeField] private ShopCategoryTabsPanel tabsPanel = null;

        // Service references
        private ServiceReference<MultiplayerService> multiplayerService = null;
        private ServiceReference<IShopService> shopService = null;
		private ServiceReference<ILocalizationService> localization = null;
        private ServiceReference<CampaignService> campaignService = null;
        
        /// <summary>
        /// The window to open after rewards when the shop itself was not showing. It is set by
        /// ShowAfterRewards or from the focused window at purchase time, and cleared once used.
        /// </summary>
        private WindowID windowAfterRewards = null;
        private Queue<ReceiveStoreItemData> pendingStoreitemData = new Queue<ReceiveStoreItemData>();

        public int ActiveTabIndex { get { return activeTabIndex; } }

        public Queue<ReceiveStoreItemData> PendingStoreitemData { get { return pendingStoreitemData; } set { pendingStoreitemData = value; } }
        
        // API
        public static void Show(ShopCategory shopCategory)
        {
            var window = default(ServiceReference<IWindowService>).Reference.GetWindow<ShopWindow>();
            // The category's enum value is used directly as the page index.
            window.activeTabIndex = (int)shopCategory;
            window.Open();
        }

        public static void ShowAfterRewards(WindowID windowToShow)
        {
            var window = default(ServiceReference<IWindowService>).Reference.GetWindow<ShopWindow>();
            // Only stores the target; the window is not opened here.
            window.windowAfterRewards = windowToShow;
        }

        public static void Show()
        {
            var window = default(ServiceReference<IWindowService>).Reference.GetWindow<ShopWindow>();
            // Defaults to the second page, and switches to the first when new timed products
            // exist.
            window.activeTabIndex = 1;

            if (window.shopService.Reference.HasNewTimedProductsAvailable())
            {
                window.activeTabIndex = 0;
            }

            window.Open();
        }

        public void OnWindowInitialized(Window window)
        {
            // All three listeners lead to OnReceiveRewards, and each listener's callback type
            // chooses which overload runs.
            multiplayerService.Reference.GetListener<ReceiveShopItemListener>().AddCallback(OnReceiveRewards);
            multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().AddCallback(OnReceiveRewards);
            multiplayerService.Reference.GetListener<ReceiveCardItemListener>().AddCallback(OnReceiveRewards);

            backButton.Instance.Button.onClick.AddListener(() =>
            {
                // A null renderer means the pages are not built yet, so back does nothing while
                // products are still loading.
                if (tabsPanel.PageView.Renderer != null)
                {
                    windowService.Reference.Open(WindowID.MainMenuWindow);
                }
            });
        }

        public void OnWindowShow()
        {
            UpdateUserProducts();
        }

        public void OnWindowFocus()
        {
            if (tabsPanel.PageView.Renderer == null)
            {
                return;
            }

            // Returns to the remembered tab when focus comes back.
            tabsPanel.PageView.Renderer.AnimateToPage(tabsPanel.PageView.Renderer.ActivePages[activeTabIndex], true);
        }

        public void OnWindowHide()
        {
            if (tabsPanel.PageView.Renderer == null)
            {
                return;
            }

            // Detaching here pairs with the subscription made in OnUserProductsReceived, so a
            // later show does not add a second handler.
            tabsPanel.PageView.Renderer.OnSelectedPageChanged -= OnShopTabChanged;

            tabsPanel.Hide();
        }

        private void UpdateUserProducts()
        {
            // The panel stays hidden until product data is in, and the request waits one frame.
            tabsPanel.gameObject.SetActive(false);

            Routine.WaitForNumberOfFrames(1, () =>
            {
                // The one-shot listener is attached before the request is sent, so a listener is
                // waiting for the reply. The status window gets the promise that continues into
                // OnUserProductsReceived.
                StatusWindow.Show(multiplayerService.Reference.ListenOnce<ReceiveUserProductsListener>().Then(() => OnUserProductsReceived()), true);

                DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.TimeLoadingStarted, DateTime.Now);

                multiplayerService.Reference.SendUserProductsRequest();
            });
        }

        private IPromise OnUserProductsReceived()
        {
            var promise = new Promise();

            Pelsara.Mirage.Analytics.KongAnalyticsService kongService = Service<KongAnalyticsService>.Instance;
            kongService.LoadingEnds("Shop Offers");
  
            // After a 0.1 second wait the panel is built, moved to activeTabIndex, hooked for tab
            // changes and shown. The promise resolves only after all of that.
            Routine.WaitForSeconds(0.1f, () => {
                
                tabsPanel.Show();
                tabsPanel.PageView.Renderer.AnimateToPage(tabsPanel.PageView.Renderer.ActivePages[activeTabIndex], true);
                tabsPanel.PageView.Renderer.OnSelectedPageChanged += OnShopTabChanged;

                tabsPanel.gameObject.SetActive(true);
                promise.Resolve();
            });

            return promise;
        }

        private void OnShopTabChanged(int newTabIndex)
        {
            activeTabIndex = newTabIndex;

            DispatchShopPageChangedEvent(newTabIndex);
        }

        private void OnReceiveRewards(UserDataUpdate userDataUpdate)
        {
            if (userDataUpdate.Rewards.Count > 0)
            {
                // Whether the shop was visible is read before the reward screen opens, because
                // that decides where to go afterwards.
                var showSelf = gameObject.active;                

                var progressReward = new ProgressReward(userDataUpdate);
                progressReward.SetReturnToPreviousScreen(false);
                progressReward.Show().Then(() =>
                {
                    OnRewardsShown(showSelf);
                });
            }
        }

        private void OnReceiveRewards(ReceiveStoreItemData receiveStoreItemData)
        {
            // During gameplay the purchase is queued and a popup is shown, with tutorial wording
            // while the tutorial campaign is unfinished.
            if (windowService.Reference.GetWindow<GameplayWindow>().isActiveAndEnabled)
            {
                PendingStoreitemData.Enqueue(receiveStoreItemData);

                var showTutorialMessage = !campaignService.Reference.TutorialCampaignFinished();
                var title = localization.Reference.GetString("pending_promotional_purchase_title");
                var message = localization.Reference.GetString("pending_promotional_purchase_message");

                if (showTutorialMessage)
                {
                    title = localization.Reference.GetString("pending_promotional_purchase_tutorial_title");
                    message = localization.Reference.GetString("pending_promotional_purchase_tutorial_message");
                }

                InfoPopupWindow.ShowMessage(title, message);
            }
            else 
            {
                if (windowService.Reference.FocussedWindow != null)
                {
                    // Remembers the focused window so OnRewardsShown can return to it.
                    windowAfterRewards = windowService.Reference.FocussedWindow.ID;
                }

                // Rewards are shown only after the application has focus again, which
                // WaitForApplicationFocus checks once per frame.
                Promise.Routine(WaitForApplicationFocus()).Then(() =>
                {
                    OnReceiveRewards(receiveStoreItemData.userDataUpdate);
                });
            }
        }

        private IEnumerator WaitForApplicationFocus()
        {
            while (!Application.isFocused)
                yield return null;
        }

        private void OnRewardsShown(bool showSelf)
        {
            if (showSelf)
            {
                // This calls the static Show, so the tab is chosen again rather than kept.
                Show();
            }
            else if (windowAfterRewards != null)
            {
                windowService.Reference.Open(windowAfterRewards);
                windowAfterRewards = null;
            }
            else
            {
                windowService.Reference.Open(WindowID.MainMenuWindow);
            }
        }

        public void OnBackButtonPressed()
        {
            // Reuses the back button's click handler, so both ways of going back behave the same.
            backButton.Instance.Button.onClick.Invoke();
        }

    }
}
