/*
 * Reward of a single card template, with a flag for whether the player already owns that card. The
 * constructor fetches the template from the card config service and checks the collection service,
 * so both must be registered before a CardReward is built. GetVisuals gets small card visuals from
 * the visuals manager, and ReleaseVisuals hands them back to it.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
using Pelsara.Mirage.Graphics;

namespace Pelsara.Mirage.Rewards
{
	public class CardReward : Reward
	{
		private ServiceReference<ICardCollectionManager> cardCollectionService = new ServiceReference<ICardCollectionManager>();
		private ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>();
		private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();

		protected CardTemplate cardTemplate;

		private CardVisuals cardVisuals;

		private bool newCard;

		public CardTemplate CardTemplate
		{
			get { return cardTemplate; }
		}

		public string TemplateId
		{
			get { return cardTemplate.Id; }
		}

		public override RewardDisplay.RewardType RewardType
		{
			get { return RewardDisplay.RewardType.Card; }
		}

		public bool NewCard
		{
			get { return newCard; }
		}

		public CardReward(string cardID, int amount, bool hasAdUpgrade = false)
			: base(amount, hasAdUpgrade)
		{
			cardTemplate = cardConfigManager.Reference.GetCardTemplate(cardID, 1);
			// Computed once here, so later changes to the collection do not update NewCard.
			newCard = cardCollectionService.Reference.GetCard(cardTemplate.Id) == null;
		}

		public override GameObject GetVisuals()
		{
			cardVisuals = visualsManager.Reference.GetCardVisuals(cardTemplate, CardVisuals.Size.Small);
			// Puts the fetched visuals into a fixed display state: not interactable, fully opaque,
			// unit scale and active.
			cardVisuals.SetInteractable(false);
			cardVisuals.SetAlpha(1f, 0.1f);
			cardVisuals.transform.localScale = Vector3.one;
			cardVisuals.gameObject.SetActive(true);
			return cardVisuals.gameObject;
		}

		public override void ReleaseVisuals()
		{
			// Only the visuals from the latest GetVisuals call are kept, so only those are
			// released.
			visualsManager.Reference.ReleaseCardVisuals(cardVisuals);
		}
	}
}
