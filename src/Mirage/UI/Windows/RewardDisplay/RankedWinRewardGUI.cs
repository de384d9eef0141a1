using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Rewards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	/// <summary>
	/// Displays when the player has won a ranked win.
	/// Displays the stars when they were awarded, these go to the player's account.
	/// Optionally shows if they received a bonus star.
	/// Optionally shows all the bonus stars they earned (won matches.)
	/// </summary>
	public class RankedWinRewardGUI : GoldRewardGUI
	{
		/// <summary>
		/// Resolved through the service locator when first used; supplies the "first-win" and
		/// "bonus_star" label strings.
		/// </summary>
		private ServiceReference<ILocalizationService> localizationService;

		[SerializeField] private CanvasGroup bonusTextGroup = null;
		[SerializeField] private TextMeshProUGUI bonusText = null;
		[SerializeField] private TextMeshProUGUI bonusAmount = null;
		[SerializeField] private Image bonusImage = null;
		[SerializeField] private Color dailyWinColor;
		[SerializeField] private Sprite dailyWinSprite = null;
		[SerializeField] private Color bonysStarColor;
		[SerializeField] private Sprite bonusStarSprite = null;
		[SerializeField] private TextMeshProUGUI reachedDailyCapMessage = null;

		private RankedWinReward reward = null;
		private int shownAmount = 0;

		/// <summary>
		/// Resets the running total so that a reused instance starts counting from zero for each
		/// reward.
		/// </summary>
		public override void Setup(Reward currentReward)
		{
			base.Setup(currentReward);
			reward = (RankedWinReward) currentReward;
			shownAmount = 0;
		}

		public override IEnumerator ShowEnumerator()
		{
			bonusTextGroup.alpha = 0;
			reachedDailyCapMessage.alpha = 0;
			upgradeButton.gameObject.SetActive(false);

			// A zero or negative amount shows only the daily-cap message and waits for a tap. The
			// coin stack, bonuses and upgrade button are never shown in this case.
			if (reward.Amount <= 0)
			{
				//We haven't won any currency
				//tell the player we've already reach the max
				reachedDailyCapMessage.transform.localPosition = new Vector3(0f, reachedDailyCapMessage.transform.localPosition.y, reachedDailyCapMessage.transform.localPosition.z);
				reachedDailyCapMessage.DOFade(1f, 0.7f);
				yield return WaitForUserInput();
				yield break;
			}

			// Both amounts default to 0 when the key is absent. AddStackObjects then adds nothing
			// and the base step only waits out the animation duration.
			int rankedWinAmount = GeneralConfig.GetIntFromConfig("ranked-play-coin-reward-amount", 0);
			int dailyWinAmount = GeneralConfig.GetIntFromConfig("first-win-currency", 0);

			// Enable the base win star
			coinStack.transform.localPosition = stackPosition;
			coinStack.AddStackObjects(rankedWinAmount);
			PlayDropSound();
			float duration = coinStack.CalculateAnimationDuration(rankedWinAmount);
			yield return new WaitForSeconds(duration);
			// Running total across the base win and each bonus. With a base of 10 and a first win
			// of 5, the label shows 10 and then 15.
			shownAmount += rankedWinAmount;
			ShowAmount(shownAmount);

			if (reward.HasFirstWin)
			{
				yield return WaitForUserInput(0, 1.2f);
				yield return ShowBonusAmount(dailyWinAmount, localizationService.Reference.GetString("first-win"), dailyWinColor, dailyWinSprite);
			}

			if (reward.HasBonusStar)
			{
				yield return WaitForUserInput(0, 1.2f);
				// The bonus star repeats the base ranked-win amount rather than using a separate
				// config value.
				yield return ShowBonusAmount(rankedWinAmount, localizationService.Reference.GetString("bonus_star"), bonysStarColor, bonusStarSprite);
				yield return WaitForUserInput(0, 1.2f);
			}

			//Only show the upgrade button if we've won stars and we have a video available
			bool showUpgradeButton = reward.HasAdUpgrade && videoManager.Reference.IsAvailable(adPlacement);
			upgradeButton.gameObject.SetActive(showUpgradeButton);
			// The listener is added on every show. HideEnumerator must keep removing all
			// listeners, or repeated shows would call OnWatchAdClicked several times.
			upgradeButton.Instance.Button.onClick.AddListener(OnWatchAdClicked);

			yield return WaitForUserInput(0.6f);
		}

		private IEnumerator ShowBonusAmount(int amount, string message, Color color, Sprite image)
		{
			bonusText.text = message;
			bonusText.color = color;
			bonusAmount.text = "+" + amount;
			bonusAmount.color = color;
			bonusImage.sprite = image;

			// Play the animation
			RectTransform rectTransform = bonusTextGroup.transform as RectTransform;
			// Show from down to centre
			Vector2 targetPosition = rectTransform.anchoredPosition;
			// Moves the group down by 250 units so the tween can bring it back up to the position
			// it had on entry.
			rectTransform.anchoredPosition -= Vector2.up * 250f;
			rectTransform.DOAnchorPos(targetPosition, 0.5f).SetEase(Ease.OutBack);
			// Start big and get smaller
			rectTransform.DOScale(0.5f, 0.7f).From().SetEase(Ease.OutBack);
			// Get brighter
			bonusTextGroup.alpha = 0;
			bonusTextGroup.DOFade(1f, 0.6f);

			// Holds the label on screen for one second before it fades and the coins drop.
			yield return new WaitForSeconds(1f);

			// Fade away
			bonusTextGroup.DOFade(0f, 0.6f);
			// Add the stars
			coinStack.AddStackObjects(amount);
			PlayDropSound();
			float duration = coinStack.CalculateAnimationDuration(amount);
			yield return new WaitForSeconds(duration);
			shownAmount += amount;
			ShowAmount(shownAmount);
		}

		public override IEnumerator HideEnumerator()
		{
			upgradeButton.gameObject.SetActive(false);
			upgradeButton.Instance.Button.onClick.RemoveAllListeners();

			// Hides the amount label before the stack slides away.
			HideAmount();

			float duration = 0.5f;
			coinStack.MoveObjects(0.15f, duration);
			// Slides the whole stack to x = 80. ShowEnumerator resets it to stackPosition on the
			// next show.
			coinStack.transform.DOLocalMoveX(80f, duration).SetEase(Ease.InQuad);
			PlayDisappearSound();
			reachedDailyCapMessage.DOFade(0f, duration);
			yield return new WaitForSeconds(duration);
		}
	}
}
