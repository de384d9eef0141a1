/*
 * Fills the packs page in three parts. Shop products go into a layout of product tiles, card
 * offers into a fixed set of offer tiles, and the first wildcard offer into its own tile. Hiding
 * the page marks card offers as seen, which feeds HasNewItems.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
	public class ShopCategoryCards : ShopCategoryPage
	{
		#region prefab references

		[SerializeField] private CardOfferVisualizer[] cardOfferVisualizers;
		[SerializeField] private WildcardOfferVisualizer wildcardOfferVisualizer;
		[SerializeField] private LayoutGroup cardOfferLayoutGroup;
		[SerializeField] private Text noCardOffersText;
		[SerializeField] private ProductVisualizer packOfferVisualizer;
		[SerializeField] private LayoutGroup packOfferLayoutGroup;

		#endregion

		ServiceReference<IShopService> shopService;
		#region Properties from ShopCategoryPage

		protected override ShopCategory Category
		{
			get { return ShopCategory.Packs; }
		}

		#endregion

		protected override void OnDisplay() {
			base.OnDisplay();

			// Only ShopProduct instances count as packs here.
			List<IProduct> packs = this.Products.OfType<ShopProduct>().Cast<IProduct>().ToList();

			this.packOfferLayoutGroup.Populate<IProduct, ProductVisualizer>(
				packs,
				this.packOfferVisualizer.gameObject);

			List<CardOffer> offers = this.Products.OfType<CardOffer>().ToList();
			
			// Tile v shows offer v; tiles beyond the offers are hidden, and offers beyond the
			// tiles get no tile. Example: 2 offers and 3 tiles hide the third tile.
			for(int v = 0; v < cardOfferVisualizers.Length; v++) {
				cardOfferVisualizers[v].gameObject.SetActive(offers.Count > v);
				if(offers.Count <= v) {
					continue;
				}

				//repopulate the stationy card offers
				cardOfferVisualizers[v].Reset();
				cardOfferVisualizers[v].Initialize(offers[v]);
				cardOfferVisualizers[v].Display();
			}
			

			WildcardOffer wildcard = this.Products.OfType<WildcardOffer>().FirstOrDefault();
			wildcardOfferVisualizer.gameObject.SetActive(wildcard != null);

			if(wildcardOfferVisualizer != null){
				wildcardOfferVisualizer.Reset();
				wildcardOfferVisualizer.Initialize(wildcard);
				wildcardOfferVisualizer.Display();
			}

			// The empty-state text appears only when there are no card offers.
			noCardOffersText.gameObject.SetActive(offers.IsEmpty());
		}

		protected override void OnShow() {
		}

		protected override void OnHide()
		{
			shopService.Reference.UpdateCardOffersSeen();
		}

		public override bool HasNewItems()
		{
			return shopService.Reference.HasNewCardOffersAvailable();
		}

		private void OnDestroy() {
			cardOfferLayoutGroup.Clear();
			packOfferLayoutGroup.Clear();
		}
	}
}
