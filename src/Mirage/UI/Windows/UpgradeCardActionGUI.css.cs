/*
 * Drives the upgrade action for a card in the collection. It computes gold and wildcard costs,
 * asks for confirmation through a cost popup when anything is owed, sends the fuse request and
 * animates the experience and wildcard bars draining. The cost fields are shared state refreshed
 * by UpdateDisplay and both CanUpgrade overloads, and the click handler reads whatever they last
 * stored. The outcome passed to CompleteAction comes from a server reply captured while the fuse
 * animation plays.
 */
namespace Pelsara.Mirage.UI.Windows
{
	using System;
	using Configs.Cards;
	using Configs.General;
	using Pelsara.Framework.UserInterface;
	using UnityEngine;
	using UnityEngine.UI;
	using Framework.Core.ServiceLocator;
	using Framework.Localization;
	using Framework.Audio;
	using Framework.Routines;
	using Resources;
	using UI.Widgets.Buttons;
	using Multiplayer;
	using DG.Tweening;
	using IAP;

	public class UpgradeCardActionGUI : BaseCardActionGUI
	{
		//References
		private ServiceReference<IWindowService> windowService;
		private ServiceReference<MultiplayerService> multiplayerService;
		private ServiceReference<ILocalizationService> localization;

		//Variables
		protected override bool ShouldBeDisplayed
		{
			get
			{
				bool isInCollection = this.collectionManager.Reference.Contains(this.card.CardTemplate.Id);
				// Cards at level 5 or above no longer offer the upgrade.
				return isInCollection && this.card.Level < 5;
			}
		}

		private int goldCost;
		private int wildcardCost;
		private int wildcardDepleteAmount;
		private int cardDepleteAmount;
		private int currentExperience;

		//Inspector
		[SerializeField]
		private AudioGroup onFuseAudio;

		protected override void OnClickOnActionButton()
		{
			this.cardFuseAnimatorController.Setup(this.card);
			// With nothing owed, the popup is skipped and the upgrade is confirmed at once.
			if (this.goldCost == 0 && this.wildcardCost == 0)
			{
				this.OnConfirmCardUpgrade();
			}
			else
			{
				string message = this.wildcardCost > 0 ? this.localization.Reference.GetString("cardinfo_wildcardmessage") : string.Empty;
				this.popupCardActionCostGUI.Show(this.localization.Reference.GetString("cardinfo_upgradetitle"), message, this.localization.Reference.GetString("cardinfo_upgrade"), OnConfirmCardUpgrade, OnCancelCardUpgrade, true, this.goldCost, this.wildcardCost);
			}
		}

		private void OnCancelCardUpgrade()
		{
			this.cardFuseAnimatorController.Restart();
		}

		private void OnConfirmCardUpgrade()
		{
			int costDiff = 0;
			// Costs are recomputed here rather than taken from the values shown in the popup.
			if (!this.CanUpgrade(out costDiff))
			{
				int fuseRatio = GeneralConfig.GetFuseRatio(this.card.Rarity);
				int wildcardAmount = this.resourceService.Reference.GetAmount<WildCard>();
				this.wildcardCost = Mathf.Max(0, this.card.TargetExperience - this.card.CurrentExperience) * fuseRatio;

				// Missing wildcards send the player to card packs. Otherwise gold is short, and
				// the message is filled with the lower-cased currency name and the missing amount
				// from costDiff.
				if (wildcardAmount < this.wildcardCost)
				{
					var button = new ButtonData("cardinfo_goshop", null, () => ShopWindow.Show(ShopCategory.Packs), true, true);
					InfoPopupWindow.ShowButtonOrClose("Message", this.localization.Reference.GetString("cardinfo_morecopies"), button);
				}
				else
				{
					string message = this.localization.Reference.GetString("cardinfo_moreresources");
					var resourceName = this.localization.Reference.GetString("resource-soft");
					message += "\n";
					message += this.localization.Reference.GetString("cardinfo_shopmessage");
					message = string.Format(message, resourceName.ToLower(), costDiff);

					var button = new ButtonData("cardinfo_goshop", null, () => ShopWindow.Show(ShopCategory.SoftCurrency), true, true);
					InfoPopupWindow.ShowButtonOrClose("Message", message, button);
				}
				this.cardFuseAnimatorController.Restart();
				return;
			}

			this.StartAction();

			bool wasSuccessfull = false;

			// The listener is registered before the request is sent. wasSuccessfull stays false
			// unless the reply arrives before the animation's completion callback reads it.
			this.multiplayerService.Reference.ListenOnce<CardFusedListener>()
				.Then(() => wasSuccessfull = true)
				.Catch(_ => wasSuccessfull = false);

			this.multiplayerService.Reference.SendFuseCard(this.card.CardTemplate.Id);
			this.actionButton.interactable = false;
			actionButtonCanvasGroup.DOFade(0, 0.5f);
			onFuseAudio.PlayRandom(0);

			this.cardFuseAnimatorController.PlayFuseAnimation(this.OnCardReadyToBeReplaced, () =>
			{
				this.CompleteAction(wasSuccessfull);
				this.actionButton.interactable = true;
			});


			cardDepleteAmount = this.card.CurrentExperience;
			wildcardDepleteAmount = this.wildcardCost;

			// This drains the shown experience by TargetExperience over one second. With 3 of 5,
			// it runs from 3 to -2, and OnDepleteUpdate shows negative values as 0.
			DOTween.To(() => cardDepleteAmount, x => cardDepleteAmount = x, cardDepleteAmount - card.TargetExperience, 1).OnUpdate(OnDepleteUpdate);
			DOTween.To(() => wildcardDepleteAmount, x => wildcardDepleteAmount = x, 0, 1);
			fuseBarFill.DOFillAmount(0, 1);
			wildcardBarFill.DOFillAmount(0, 1);
		}

		private void OnDepleteUpdate()
		{
			fuseBarText.text = string.Format("{0}/{1}", Mathf.Clamp(cardDepleteAmount, 0, int.MaxValue), card.TargetExperience);
		}

		private void OnCardReadyToBeReplaced()
		{
			// Carousel indices start at 0, so level 2 selects index 1.
			this.carousel.GoToIndex(this.card.Level - 1, true);
		}

		protected override void UpdateDisplay()
		{
			base.UpdateDisplay();

			this.currentExperience = this.card.CurrentExperience;

			int fuseRatio = GeneralConfig.GetFuseRatio(this.card.Rarity);
			int wildcardAmount = this.resourceService.Reference.GetAmount<WildCard>();

			// Each missing experience point costs fuseRatio wildcards. A target of 10, current 6
			// and ratio 2 give 8, and full experience costs 0.
			this.wildcardCost = Mathf.Max(0, this.card.TargetExperience - this.card.CurrentExperience) * fuseRatio;

			this.fuseBarText.text = string.Format("{0}/{1}", this.currentExperience, this.card.TargetExperience);
			this.fuseBarFill.DOFillAmount(this.card.ExperienceProgress, 0.5f);
			// The divisor is at least 1, so a zero cost avoids division by zero. 4 wildcards
			// against a cost of 8 fill half the bar.
			this.wildcardBarFill.DOFillAmount(wildcardAmount / Mathf.Max((float)wildcardCost, 1f), 0.5f);

			// The pulse is toggled two frames later. That CanUpgrade call also refreshes goldCost,
			// which the click handler reads.
			Routine.WaitForNumberOfFrames(2, () => this.highlightSubPrefab.Instance.TogglePulse(CanUpgrade()));
		}

		private bool CanUpgrade()
		{
			int fuseRatio = GeneralConfig.GetFuseRatio(this.card.Rarity);
			int wildcardAmount = this.resourceService.Reference.GetAmount<WildCard>();

			this.wildcardCost = Mathf.Max(0, this.card.TargetExperience - this.card.CurrentExperience) * fuseRatio;

			int goldAmount = this.resourceService.Reference.GetAmount<Gold>();

			this.goldCost = GeneralConfig.GetLevelupCost(card.Rarity, card.Level);

			// A card can be upgraded only when both the wildcards and the gold cover their costs.
			return wildcardAmount >= this.wildcardCost && !(goldAmount < this.goldCost);
		}

		private bool CanUpgrade(out int costDiff)
		{
			costDiff = 0;
			int fuseRatio = GeneralConfig.GetFuseRatio(this.card.Rarity);
			int wildcardAmount = this.resourceService.Reference.GetAmount<WildCard>();

			this.wildcardCost = Mathf.Max(0, this.card.TargetExperience - this.card.CurrentExperience) * fuseRatio;

			int goldAmount = this.resourceService.Reference.GetAmount<Gold>();
			this.goldCost = GeneralConfig.GetLevelupCost(card.Rarity, card.Level);

			// Only one shortfall is reported, and wildcards come first. With 2 of 5 wildcards,
			// costDiff is 3 even if gold is also short, and it is 0 when both suffice.
			if (wildcardAmount < wildcardCost)
			{
				costDiff = wildcardCost - wildcardAmount;
			}
			else if (goldAmount < goldCost)
			{
				costDiff = goldCost - goldAmount;
			}

			return wildcardAmount >= this.wildcardCost && !(goldAmount < this.goldCost);
		}
	}
}
