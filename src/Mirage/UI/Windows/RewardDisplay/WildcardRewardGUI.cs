/*
 * Shows a wildcard reward as a stack of objects that drops in, then a counter, then slides the
 * stack sideways out of view. The stack's starting position is captured once when the window
 * initializes, so each show can put it back after the previous hide moved it. Setup must run
 * before ShowEnumerator because it supplies the reward and clears the stack.
 */
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Rewards;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	public class WildcardRewardGUI : CountableRewardGUI<WildcardRewardGUI.WildcardAnimationParams>
	{
		[System.Serializable]
		public struct WildcardAnimationParams : AnimationParams
		{
			public float Duration;

			public float XOffset1;
		}

		[SerializeField] private RewardStackGUI wildcardStack = null; // The wild card animation display

		private Vector3 stackPosition = default(Vector3); // The star bounce animation needs to know where to return
		private ResourceReward resourceReward = null;

		public override void OnWindowInitialized(Window window)
		{
			base.OnWindowInitialized(window);
			stackPosition = wildcardStack.transform.localPosition;
		}

		public override void Setup(Reward currentReward)
		{
			resourceReward = (ResourceReward) currentReward;
			wildcardStack.DisableAllStackObjects();
			// Amounts of one or less use the singular key, and for example an amount of 3 appends
			// "s" to it.
			typeText.text = Service<ILocalizationService>.Instance.GetString("resourcereward-wildcard" + ((resourceReward.Amount <= 1) ? string.Empty : "s"));
		}

		public override IEnumerator ShowEnumerator()
		{
			wildcardStack.transform.localPosition = stackPosition;
			// The stack caps at its object count, but the label below still shows the full reward
			// amount.
			wildcardStack.AddStackObjects(resourceReward.Amount);
			PlayDropSound();
			float duration = wildcardStack.CalculateAnimationDuration(resourceReward.Amount);
			yield return new WaitForSeconds(duration);
			ShowAmount(resourceReward.Amount);
			yield return WaitForUserInput();
		}

		public override IEnumerator HideEnumerator()
		{
			HideAmount();

			// Bounce away
			WildcardAnimationParams animationParams = AnimationParams;
			float duration = animationParams.Duration;
			// The stack moves only along X, to the configured offset, and ShowEnumerator restores
			// the stored position on the next show.
			wildcardStack.transform.DOLocalMoveX(AnimationParams.XOffset1, duration).SetEase(Ease.InQuad);
			PlayDisappearSound();
			yield return new WaitForSeconds(duration);
		}
	}
}
