/*
 * Builds the shop's pages and their tab row. Show creates one page per category prefab and makes
 * one tab per page, whose click animates the page view to that page. It refreshes the tabs
 * whenever the selected page changes and displays every page up front. Hide detaches that listener
 * and cleans up the page view, so each Show is paired with a Hide.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.UI.Widgets.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class ShopCategoryTabsPanel : MonoBehaviour
    {
        [SerializeField] private PageView pageView = null;
        /// <summary>
        /// Entries are laid out by ShopCategory value, and ShopWindow.Show(ShopCategory) uses the
        /// same integer to pick a page.
        /// </summary>
        [SerializeField, EnumAsIndex(typeof(ShopCategory))] public ShopCategoryPage[] pagePrefabPerCategory = null;

        [SerializeField] private LayoutGroup tabView = null;
        [SerializeField] private ShopCategoryPageTab tabPrefab = null;

        private ShopCategoryPage[] pages = null;

        public PageView PageView
        {
            get { return pageView; }
        }

        public void Show()
        {
            pageView.Initialize();
            pages = pageView.CreatePages<ShopCategoryPage>(pagePrefabPerCategory);

            PopulateTabView();

            pageView.Renderer.OnSelectedPageChanged += OnSelectedPageChanged;

            // Pre open all the pages.
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].Display();
            }
        }

        public void Hide()
        {
            pageView.Renderer.OnSelectedPageChanged -= OnSelectedPageChanged;

            pageView.Cleanup();
        }

        private void PopulateTabView()
        {
            tabView.Populate<ShopCategoryPage, ShopCategoryPageTab>(pages.ToList(), tabPrefab.gameObject, OnTabCreated);
        }

        private void OnTabCreated(ShopCategoryPageTab tab)
        {
            tab.OnClick += () => { pageView.Renderer.AnimateToPage(tab.Item); };
        }

        private void OnSelectedPageChanged(int newSelectedPageIndex)
        {
            // Tabs read Item.Active when they display, so they are refreshed on every page change
            // to swap the active and inactive looks.
            tabView.Refresh();
        }
    }
}
