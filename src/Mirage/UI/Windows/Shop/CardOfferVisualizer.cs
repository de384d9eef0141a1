/*
 * Shows one daily card offer in the shop. On display it takes a small card visual for the offered
 * card at level 1 from the visuals manager, parents it under the anchor and hooks its click and
 * drag events. It then styles the visual from the player's collection: the new marker, the outline
 * and the outline colour come from the collection card, the wildcard balance and the fuse ratio.
 * Clicks open the card info window unless the offer's limit is reached, and OnReset hands the
 * visual back to the manager.
 */
using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;

using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.Configs.General;

namespace Pelsara.Mirage.UI.Windows.Shop {
	public class CardOfferVisualizer : DailyOfferVisualizer<Pelsara.Mirage.IAP.CardOffer>, IPointerClickHandler {
		#region services

		/// <summary>
		/// These references repeat the base class's, because the base declares its own as private.
		/// </summary>
		ServiceReference<IWindowService> windowService;
		ServiceReference<ILocalizationService> localization;
		ServiceReference<ICardCollectionManager> collection;
		ServiceReference<ICardConfigManager> cardConfigManager;
		ServiceReference<IResourceService> resourceService;

		#endregion

		#region prefab references

		[SerializeField] private Transform cardAnchor;
		[SerializeField] private GameObject newIndicator;
		[SerializeField] private Color enoughCopiesColor;

		#endregion

		#region private data

		CardVisuals cardVisuals;

		#endregion

		#region Event Handlers
			
		protected override void OnDisplay () {
			base.OnDisplay();

			this.button.Instance.Display(this.Item);

			VisualsManager visualsManager = Service<VisualsManager>.Instance;

			// The template is always fetched at level 1, whatever level the player owns.
			cardVisuals = visualsManager.GetCardVisuals(cardConfigManager.Reference.GetCardTemplate(Item.ProductId, 1), CardVisuals.Size.Small);
			cardVisuals.transform.SetParent(cardAnchor, false);
			cardVisuals.transform.localScale = Vector3.one;

			cardVisuals.SetAvailableGraphics(!Item.MaxReached);

			cardVisuals.OnBeginDragEvent += new System.Action<CardVisuals, PointerEventData>(OnBeginCardDrag);
			cardVisuals.OnDragEvent += new System.Action<CardVisuals, PointerEventData>(OnCardDrag);
			cardVisuals.OnEndDragEvent += new System.Action<CardVisuals, PointerEventData>(OnEndCardDrag);

			cardVisuals.OnPointerClickEvent += new System.Action<CardVisuals, PointerEventData>(OnPointerClick);

			UpdateFusionGUI ();
		}

		#region private functions
		/// <summary>
		/// Compares the experience still needed with what the wildcards can cover. Example: 3
		/// experience left with a fuse ratio of 2 needs 6 wildcards, so the outline shows only with
		/// at least 6 and the offer not at its limit. With 0 or less left, copiesNeeded is 0, so
		/// the outline shows for any non-negative balance unless the limit is reached, in the
		/// enough-copies colour.
		/// </summary>
		void UpdateFusionGUI () {
			CollectionCard collectionCard = collection.Reference.GetCard(Item.ProductId);

			// A card missing from the collection marks the offer as new.
			this.newIndicator.SetActive(collectionCard == null);

			//hide all available card graphics on this offer since the max level was reached or there is no card to fuse
			if(collectionCard == null || collectionCard.Level == 5) {
				this.cardVisuals.Outline.EnableOutline(false);
			}else {

				//get wildcard amount
				int wildCardAmount = resourceService.Reference.GetAmount<WildCard>();

				//get the fuse ratio from config. amount of wildcards to cards
				int fuseRatio = GeneralConfig.GetFuseRatio(collectionCard.Rarity);

				//number of copies needed
				int copiesNeeded = Mathf.Max(0, collectionCard.TargetExperience - collectionCard.CurrentExperience) * fuseRatio;

				//enable only graphics that can be fused to max level with wildcards
				cardVisuals.Outline.ResetColor();
				cardVisuals.Outline.EnableOutline(copiesNeeded <= wildCardAmount && !Item.MaxReached);

				if(collectionCard.TargetExperience - collectionCard.CurrentExperience <= 0) {

					//show outline but use CardOffers color instead of regular available gold
					cardVisuals.Outline.SetColor(enoughCopiesColor);
				}
			}
		}
		#endregion

		#region pointer event handler
		/// <summary>
		/// Forwards the card visual's click event to the pointer handler below, so clicks on the
		/// card and on the offer behave alike.
		/// </summary>
		public void OnPointerClick(CardVisuals visuals, PointerEventData eventData) {
			OnPointerClick(eventData);
		}

		public void OnPointerClick (PointerEventData eventData) {
			if(Item.MaxReached) {
				return;
			}

			CollectionCard card = collection.Reference.GetCard(Item.ProductId);
			if(card == null) {
				// An unowned card is shown as a fresh level 1 card built from the template.
				card = new CollectionCard(cardConfigManager.Reference.GetCardTemplate(Item.ProductId, 1), 1);
			}

			CardInfoWindow.Show(card);
		}
		#endregion

		#region card visuals handler
		private void OnCardDrag (CardVisuals visuals, PointerEventData data) {
		}
		
		private void OnBeginCardDrag (CardVisuals visuals, PointerEventData data) {
		}
		
		private void OnEndCardDrag (CardVisuals visuals, PointerEventData data) {
		}
		#endregion

		public void OnDrag (PointerEventData eventData) {
		}

		protected override void OnReset () {
			base.OnReset();

			VisualsManager visualsManager = Service<VisualsManager>.Instance;

			// Clearing the field after release leaves the next OnDisplay to fetch a new visual.
			visualsManager.ReleaseCardVisuals(cardVisuals);
			cardVisuals = null;
		}
		#endregion
	}
}
