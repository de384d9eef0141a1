/*
 * Base for shop category pages. Each display reloads Products from the shop service and keeps only
 * those in the subclass's Category, so subclasses call base.OnDisplay before reading Products.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.Widgets.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Shop
{
	public abstract class ShopCategoryPage : Page
	{
		#region prefab references

		[SerializeField] private Sprite barIcon;

		#endregion

		protected abstract ShopCategory Category { get; }

		public Sprite BarIcon { get { return this.barIcon; } }
		/// <summary>
		/// The title is the enum member name, not a localized string.
		/// </summary>
		public string Title { get { return this.Category.ToString(); } }
		protected List<IProduct> Products { get; private set; }

		protected override void OnDisplay() {
			this.Products = shopService.Reference.GetAllProducts().Where(product => product.Category == this.Category).ToList();
		}

		ServiceReference<IShopService> shopService;

		protected abstract override void OnShow();

		protected abstract override void OnHide();

		/// <summary>
		/// Pages that track nothing report no new items.
		/// </summary>
		public virtual bool HasNewItems() { return false; }
	}
}
