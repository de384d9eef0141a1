/*
 * Base for daily offer tiles that adds the buy flow. A click on the buy button compares the
 * player's balance of the offer's resource with its cost. It then either explains the shortfall
 * with a link to the matching shop page or asks for confirmation before purchasing.
 */
using UnityEngine;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;

namespace Pelsara.Mirage.UI.Windows.Shop
{
	public class DailyOfferVisualizer<T> : DataVisualizer<T>
		where T : DailyOffer
	{

		#region service references

		ServiceReference<IWindowService> windowService;
		ServiceReference<ILocalizationService> localization;
		ServiceReference<ICardCollectionManager> collection;
		ServiceReference<ICardConfigManager> cardConfigManager;
		ServiceReference<IResourceService> resourceService;

		#endregion

		#region prefab references

		[SerializeField] protected BuyButtonSubPrefab button;

		#endregion

		#region Event Handlers

		void Awake() {
			// The listener is added once in Awake, so it stays for the component's lifetime across
			// redisplays.
			button.Instance.Button.onClick.AddListener(OnBuyClicked);
		}

		private void OnBuyClicked() {
			Debug.Log("TRY to BUY: " + Item.Title);

			if(!CanAfford()) {
				string message = localization.Reference.GetString("shop_insufficient", null);
				string button_text = localization.Reference.GetString("shop_goto_page", null);
				// The resource id is looked up as a localized name and lower-cased, then inserted
				// into both format strings.
				string type = localization.Reference.GetString("resource-" + Item.Resource).ToLower();

				message = string.Format(message, type);
				button_text = string.Format(button_text, type);

				InfoPopupWindow.ShowButtonOrClose("Message", message, new ButtonData(button_text, null, delegate() {
					// Soft and hard resources open their currency page, and any other resource
					// opens the shop window.
					if(Item.Resource == "soft") {
						ShopWindow.Show(IAP.ShopCategory.SoftCurrency);
					} else if(Item.Resource == "hard") {
						ShopWindow.Show(IAP.ShopCategory.HardCurrency);
					} else {
						windowService.Reference.Open(WindowID.ShopWindow);
					}
				},
				  true, false));
				return;
			}

			//show confirmation modal and continue with purchase on ok
			string confirm = localization.Reference.GetString("shop_confirmquestion", null);
			string confirmType = localization.Reference.GetString("resource-" + Item.Resource).ToLower();

			confirm = string.Format(confirm, confirmType, Item.Cost);
			
			InfoPopupWindow.ShowConfirmOrCancel("Message", confirm, () => {
				// The purchase starts only after confirmation, and its result is handed to the
				// status window.
				StatusWindow.Show(Item.Purchase(), true);
			}, () => {});
			
		}

		private bool CanAfford() {
			return resourceService.Reference.GetAmount(Item.Resource) >= Item.Cost;
		}

		#endregion
	}
}
