/*
 * Renders one shop product tile and starts its purchase. OnDisplay fills the labels, the boost
 * markers and the reward visual, and adds an optional per-product prefab loaded from Resources
 * under OfferVisuals. For limited products it starts an update routine that hides the tile once
 * server time passes the expiration. Purchase failures come back through the promise to
 * OnPurchaseError, which shows a popup only for some error kinds. Optional references are
 * null-checked, so a prefab can omit labels, the timer or the discount parts.
 */
using System;
using TMPro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Rewards;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Pelsara.UI.Widgets.Generic;

namespace Pelsara.Mirage.UI.Windows.Shop
{
	public class ProductVisualizer : DataVisualizer<IProduct>
	{
		#region service references

		ServiceReference<IWindowService> windowService;
		ServiceReference<TimerService> timerService;
		ServiceReference<ILocalizationService> localization;

		#endregion

		#region prefab references

		[SerializeField] private TextMeshProUGUI title;
		[SerializeField] private TextMeshProUGUI description;
		[SerializeField] private TextMeshProUGUI titleAlt;
		[SerializeField] private TextMeshProUGUI descriptionAlt;

		[SerializeField] private BuyButtonSubPrefab button;
		[SerializeField] private Transform offerVisualsParent;
		[SerializeField] private TimerDisplay timer;
		[SerializeField] private LayoutElement layoutElement;
		[SerializeField] private GameObject timerObject;

		[SerializeField] private GameObject oldTitle;
		[SerializeField] private TextMeshProUGUI oldTitleLabel;
		[SerializeField] private GameObject discountIcon;
		[SerializeField] private TextMeshProUGUI discountLabel;
		
		[SerializeField] private RewardVisualizer resourceVisualizer;
		
		#endregion

		/// <summary>
		/// Runs every frame for limited products; it is stopped before a restart and on reset, so
		/// only one runs per tile.
		/// </summary>
		Routine timerUpdateRoutine;
		GameObject offerVisuals;

		#region Event Handlers
		void Awake() {
			button.Instance.Button.onClick.AddListener(OnBuyClicked);
		}

		private void OnBuyClicked() {
			Debug.Log("TRY to BUY: " + Item.Title);
			
			Promises.IPromise purchase = Item.Purchase();
			purchase.Catch(OnPurchaseError);
		}

		protected override void OnDisplay() {
			this.title.text = Item.Title;

			if(this.description != null) {
				this.description.text = Item.Description;
			}

			if(oldTitle != null) {
				oldTitle.SetActive(Item.IsBoosted);
			}

			if(discountIcon != null) {
				discountIcon.SetActive(Item.IsBoosted);
			}

			if(oldTitleLabel != null) {
				// Reads the first reward, so a prefab with this label needs products that have at
				// least one reward.
				oldTitleLabel.text = localization.Reference.LocalizeNumber(Item.Rewards[0].Amount);
			}

			if(discountLabel != null) {
				discountLabel.text = Item.BoostLabel;
			}

			// The alt labels are cleared here and refilled only by SetToWidth, so a redisplay
			// without a width change leaves them empty.
			if(this.titleAlt != null) {
				this.titleAlt.text = string.Empty; 
			}

			if(this.descriptionAlt != null) {
				this.descriptionAlt.text = string.Empty; 
			}

			if(timerObject != null) {
				timerObject.gameObject.SetActive(Item.Limited);
			}

			if(Item.Limited) {
				if(timerUpdateRoutine != null) {
					timerUpdateRoutine.Stop();
				}
				
				timerUpdateRoutine = Routine.Update(this.UpdateTimer);
				if(timer != null) {
					timer.Initialize(Item.Expiration);
				}
			}

			if(this.resourceVisualizer != null) {
				// Each reward is fed into the same visualizer in turn, so after the loop it shows
				// the last reward.
				for(int i = 0; i < Item.Rewards.Count; i++) {
					Reward reward = Item.Rewards[i];
					this.resourceVisualizer.Initialize(reward);
					this.resourceVisualizer.Display();
				}
			}
	    	
			if(offerVisualsParent != null) {
				// Visuals from an earlier display are destroyed first so that repeated displays do
				// not stack prefabs.
				if(offerVisuals != null) {
					Destroy(offerVisuals);
					offerVisuals = null;
				}
				GameObject prefab = UnityEngine.Resources.Load<GameObject>("OfferVisuals/" + Item.ProductId);
				if(prefab != null) {
					GameObject go = Instantiate(prefab, offerVisualsParent, false) as GameObject;
					offerVisuals = go;

					SetToWidth(go);
				}
			}

			this.button.Instance.Display(this.Item);

			//disable button if time is expired
			if(Item.Limited && Item.Expiration < timerService.Reference.CurrentServerTime) {
				this.button.Instance.Button.interactable = false;
			}
		}

		/// <summary>
		/// When the loaded prefab's minimum width differs from this tile's, the tile adopts it and
		/// moves title and description into the alt labels. Example: a prefab minimum width of 400
		/// against the tile's 300 sets 400 and empties the main labels.
		/// </summary>
		private void SetToWidth(GameObject go){
			LayoutElement le = go.GetComponent<LayoutElement>();

			if(le == null) {
				return;
			}

			//manually change width based on prefab
			//done to allow left-aligned text with specific width
			if(le.minWidth != layoutElement.minWidth) {
				layoutElement.minWidth = le.minWidth;

				descriptionAlt.text = description.text;
				titleAlt.text = title.text;

				description.text = string.Empty;
				title.text = string.Empty;
			}
		}

		private void UpdateTimer() {
			var remaining = this.Item.Expiration - this.timerService.Reference.CurrentServerTime;
			// At zero or below, the routine stops and the tile deactivates itself.
			if(remaining.TotalSeconds <= 0) {
				if(timerUpdateRoutine != null) {
					timerUpdateRoutine.Stop();
				}

				timerUpdateRoutine = null;
				//don't even show it anymore
				this.gameObject.SetActive(false);
			}

		}

		protected override void OnReset () {
			if(timerUpdateRoutine != null) {
				timerUpdateRoutine.Stop();
			}
		}

		private void OnPurchaseError(Exception exception) {
			// The store errors listed below show nothing; any other network error shows a blocking
			// message asking for a restart.
			var network = exception as NetworkErrorException;
			if(network != null) {
				NetworkErrorType errorType = (NetworkErrorType)network.errorType;
				switch(errorType) {
				case NetworkErrorType.MIRAGE_STORE_RECEIPT_INVALID:
				case NetworkErrorType.MIRAGE_STORE_UNSUPPORTED_PRODUCT:
				case NetworkErrorType.MIRAGE_STORE_UNSUPPORTED_STORE:
				case NetworkErrorType.MIRAGE_STORE_NO_REWARD:
				case NetworkErrorType.MIRAGE_ALREADY_PURCHASED:
				case NetworkErrorType.MIRAGE_PURCHASE_LIMIT:
				case NetworkErrorType.STEAM_UNKNOWN_PRODUCT:
				case NetworkErrorType.STEAM_STORE_ERROR:
					break;
				default:
					InfoPopupWindow.ShowBlockingMessage("Server Error","Something went wrong retrieving your purchase. Please restart the app to retry");
					break;
				}
				return;
			}

			var failure = exception as PurchaseFailureException;
			// Exceptions of any other type are ignored.
			if(failure == null) {
				return;
			}

			switch(failure.reason) {
			case PurchaseFailureReason.PurchasingUnavailable:
			case PurchaseFailureReason.ExistingPurchasePending:
			case PurchaseFailureReason.ProductUnavailable:
			case PurchaseFailureReason.PaymentDeclined:
			case PurchaseFailureReason.Unknown:
				InfoPopupWindow.ShowMessage("Store Error", "Something went wrong with your purchase. Please try again later");
				break;
			// Invalid signatures, user cancellation and reasons not listed here show nothing.
			case PurchaseFailureReason.SignatureInvalid:
				break;
			case PurchaseFailureReason.UserCancelled:
				break;
			}
		}
		#endregion
	}
}
