/*
 * Fills the main shop page by splitting its products into a limited-offer group and a regular
 * group, and marks timed products as seen when the page hides.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Shop;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
	public class ShopCategoryMain : ShopCategoryPage
	{
		[SerializeField] private ProductVisualizer visualizerPrefab;
		[SerializeField] private LayoutGroup layoutGroup;

		[SerializeField] private ProductVisualizer limitedOfferPrefab;
		[SerializeField] private LayoutGroup limitedOfferLayoutGroup;

		/// <summary>
		/// This is a separate reference, because the base page's is private.
		/// </summary>
		ServiceReference<IShopService> shopService;

		protected override ShopCategory Category {
			get { return ShopCategory.Main; }
		}
		

		protected override void OnDisplay() {
			base.OnDisplay();

			List<IProduct> products = new List<IProduct>();
			List<IProduct> timedProducts = new List<IProduct>();

			//iterate through all products to separate packs from timed products
			for(int i = 0; i < this.Products.Count; i++) {
				// Limited products and all non-consumable products go to the limited group; only
				// unlimited consumables stay in the regular list.
				if(this.Products[i].Limited || this.Products[i].ProductType != ProductType.Consumable) {
					timedProducts.Add(Products[i]);
				} else {
					products.Add(Products[i]);
				}
			}

			// With no timed products, the group is hidden rather than repopulated.
			if(timedProducts.Count > 0) {

				this.limitedOfferLayoutGroup.Populate<IProduct, ProductVisualizer>(
				timedProducts,
				this.limitedOfferPrefab.gameObject);
				limitedOfferLayoutGroup.gameObject.SetActive(true);				
			
			} else {
				
				//Hide the timed products layout if no limited offers
				limitedOfferLayoutGroup.gameObject.SetActive(false);			
			}

			this.layoutGroup.Populate<IProduct, ProductVisualizer>(
				products,
				this.visualizerPrefab.gameObject);

		}

		protected override void OnHide() {
			shopService.Reference.UpdateTimedProductsSeen();
		}

		protected override void OnShow() {
		}

		/// <summary>
		/// The page reports new items while the shop service has unseen timed products, which
		/// OnHide updates.
		/// </summary>
		public override bool HasNewItems() {
			return shopService.Reference.HasNewTimedProductsAvailable();
		}

		private void OnDestroy() {
			layoutGroup.Clear();
			limitedOfferLayoutGroup.Clear();
		}
	}
}
