/*
 * Fills a currency page for the serialized resource type. The page is HardCurrency when that
 * resource is gems and SoftCurrency otherwise. Its products are split into one best offer and the
 * rest.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop 
{
	public class ShopCategoryCurrency : ShopCategoryPage
	{
		#region prefab references
		[SerializeField] private ResourceType resourceType;	
		[SerializeField] private ProductVisualizer bestOfferVisualizerPrefab;
		[SerializeField] private LayoutGroup bestOfferLayoutGroup;
		[SerializeField] private ProductVisualizer visualizerPrefab;
		[SerializeField] private LayoutGroup layoutGroup;
		#endregion

		#region Properties from ShopCategoryPage

		private Resource resource {
			get { return resourceType.Resource; }
		}

		private bool isHardCurrency {
			get {
				return resource is Gems;
			}
		}

		protected override ShopCategory Category
		{
			get { return isHardCurrency ? ShopCategory.HardCurrency : ShopCategory.SoftCurrency; }
		}

		#endregion

		protected override void OnDisplay() {
			base.OnDisplay();

			List<IProduct> products = this.Products.Cast<IProduct>().ToList();

			IProduct bestValueProduct = null;
			int bestValue = 0;
			// The best offer has the largest first-reward amount. The strict comparison keeps the
			// earliest product on ties and never picks amounts of zero or less. Example: amounts
			// 100, 500, 500 pick the first 500. Each product needs at least one reward.
			for(int i = 0; i < products.Count; i++) {
				if(products[i].Rewards[0].Amount > bestValue) {
					bestValueProduct = products[i];
					bestValue = products[i].Rewards[0].Amount;
				}
			}

			// The best product is removed from the list so it does not also appear in the regular
			// list. With no products it stays null and the best-offer group gets an empty list.
			products.Remove(bestValueProduct);

			// Both groups are repopulated on every display from the current product list.
			this.bestOfferLayoutGroup.Populate<IProduct, ProductVisualizer>(bestValueProduct != null ? new List<IProduct>() { bestValueProduct } : new List<IProduct>(), this.bestOfferVisualizerPrefab.gameObject);
			this.layoutGroup.Populate<IProduct, ProductVisualizer>(
				products,
				this.visualizerPrefab.gameObject);
		}


		protected override void OnShow() {
		}

		protected override void OnHide() {
		}

		private void OnDestroy() {
			bestOfferLayoutGroup.Clear();
			layoutGroup.Clear();
		}

	}

}
