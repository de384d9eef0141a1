/*
 * Shows one quest's title, description, progress and rewards, and runs its claim, ad-gated cancel
 * and debug progress-cheat actions. OnInitialize decides whether the quest is live and passes its
 * rewards to the child RewardCollectionVisualizer. OnDisplay fills the texts, toggles visuals and
 * attaches listeners, and OnReset clears the rewards and listeners. Every change to quest state
 * goes through QuestService.
 */
using TMPro;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.UI.Widgets.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
	public class QuestVisualizer : DataVisualizer<QuestData>
	{
		[SerializeField]
		TextMeshProUGUI title;
		[SerializeField]
		TextMeshProUGUI description;
		[SerializeField]
		TextMeshProUGUI progressText;
		[SerializeField]
		Image progressBar;
		[SerializeField]
		Button claimButton;
		[SerializeField]
		Button cancelButton;
		[SerializeField]
		Button progressCheatButton;
		[SerializeField]
		RewardCollectionVisualizer rewardVisualizer;
		[SerializeField]
		GameObject activeObjects;
		[SerializeField]
		GameObject heroicVisuals;
		[SerializeField]
		GameObject normalVisuals;
		[SerializeField]
		GameObject uniqueVisuals;
		[SerializeField]
		GameObject inactiveObjects;
		[SerializeField]
		GameObject timerVisuals;
		[SerializeField]
		GameObject progressVisuals;
		[SerializeField]
		TimerDisplay timer;
		[SerializeField]
		RewardedVideoAdPlacement adPlacement;
		[SerializeField]
		private Sprite watchAdSprite;

		private Framework.Core.ServiceLocator.ServiceReference<QuestService> questService = new Framework.Core.ServiceLocator.ServiceReference<QuestService>();
		private Framework.Core.ServiceLocator.ServiceReference<Framework.Localization.ILocalizationService> localization = new Framework.Core.ServiceLocator.ServiceReference<Framework.Localization.ILocalizationService>();
		private Framework.Core.ServiceLocator.ServiceReference<KongAnalyticsService> analyticsService = new Framework.Core.ServiceLocator.ServiceReference<KongAnalyticsService>();
		private Framework.Core.ServiceLocator.ServiceReference<Ads.RewardVideo.IRewardedVideoManager> videoAdManager = new Framework.Core.ServiceLocator.ServiceReference<Ads.RewardVideo.IRewardedVideoManager>();

		protected override void OnCreate()
		{
			base.OnCreate();
		}
		protected override void OnDisplay()
		{
			gameObject.SetActive(true);

			// A missing or granted quest gets no content here, because OnInitialize has already
			// shown the inactive objects for it.
			if (Item == null || Item.Granted)
				return;

			// Keys are upper-cased before lookup, and the description's {0} is filled with the
			// target count.
			title.text = localization.Reference.GetString(Item.Title.ToUpper());
			description.text = string.Format(localization.Reference.GetString(Item.Description.ToUpper()), Item.Target);
			progressCheatButton.gameObject.SetActive(Debug.isDebugBuild);
			// Listeners are added on each display and cleared only in OnReset, so a reset must
			// come before every redisplay or clicks run more than once.
			if (progressCheatButton.IsActive()) progressCheatButton.onClick.AddListener(OnProgressCheatClick);
			progressBar.transform.parent.gameObject.SetActive(Item.Progress < Item.Target);
			progressText.text = string.Format("{0} / {1}", Item.Progress, Item.Target);
			// Example: Progress 3 of Target 10 gives "3 / 10" and a 0.3 fill, with the claim
			// button hidden. At 10 of 10 the bar and progress visuals hide and the claim button
			// appears.
			progressBar.fillAmount = (float)Item.Progress / (float)Item.Target;
			progressVisuals.gameObject.SetActive(Item.Progress < Item.Target);
			claimButton.gameObject.SetActive(Item.Progress >= Item.Target);
			claimButton.onClick.AddListener(OnClaimClick);
			claimButton.interactable = true;
			// Shown only for a cancellable, non-unique quest with an ad ready; otherwise
			// CancelButtonRoutine keeps checking.
			cancelButton.gameObject.SetActive(Item.CanCancel && !Item.IsUnique && videoAdManager.Reference.IsAvailable(adPlacement));
			cancelButton.onClick.AddListener(OnCancelClick);
			heroicVisuals.SetActive(Item.IsHeroic);
			normalVisuals.SetActive(!Item.IsHeroic && !Item.IsUnique);
			uniqueVisuals.SetActive(Item.IsUnique);
			timerVisuals.SetActive(false);

			rewardVisualizer.Display();

			StartCoroutine(CancelButtonRoutine());
		}
		public void ShowTimer()
		{
			timerVisuals.SetActive(true);
			inactiveObjects.SetActive(false);
			timer.gameObject.SetActive(true);
			// Counts down to the current time plus the quest service's reset timespan.
			timer.Initialize(DateTime.Now.Add(questService.Reference.GetResetTimespan()));
			timer.Display();
		}
		protected override void OnReset()
		{
			base.OnReset();
			rewardVisualizer.Reset();
			claimButton.onClick.RemoveAllListeners();
			cancelButton.onClick.RemoveAllListeners();
			progressCheatButton.onClick.RemoveAllListeners();
		}
		System.Collections.IEnumerator CancelButtonRoutine()
		{
			var waitTime = new WaitForSeconds(1f);
			// Checks once a second until the cancel button is shown; the coroutine also stops when
			// this object is deactivated.
			while (!cancelButton.gameObject.activeSelf)
			{
				// A negative reset timespan, meaning the reset time has passed, also allows
				// cancelling.
				if ((Item.CanCancel || questService.Reference.GetResetTimespan().TotalSeconds < 0d))
				{
					cancelButton.gameObject.SetActive(!Item.IsUnique && videoAdManager.Reference.IsAvailable(adPlacement));
				}
				yield return waitTime;
			}
		}
		void OnCancelClick()
		{
			InfoPopupWindow.ShowButtonOrClose(string.Empty, localization.Reference.GetString("quest-cancel-message"), new ButtonData("watch-ad-button", watchAdSprite, OnWatchAd));
		}
		void OnProgressCheatClick()
		{
			// Item is also set to its target locally, and the reset and redisplay then rebuild the
			// view so the claim button appears.
			questService.Reference.CheatQuest(Item);
			Item.Progress = Item.Target;
			Reset();
			Display();
		}
		void OnWatchAd()
		{
			Func<Promises.IPromise> promiseFn = () => videoAdManager.Reference.ShowRewardedVideo(adPlacement);
			// The quest is cancelled only after the video promise resolves, and a rejection shows
			// an ad-failure popup instead. Analytics and the status window receive the same
			// promise, so both follow the ad's outcome.
			Promises.IPromise promise = promiseFn.Invoke()
					.Then(() =>
					{
						questService.Reference.CancelQuest(Item);
					})
					.Catch((Exception exc) =>
					{
						InfoPopupWindow.ShowConfirmOrClose(string.Empty, localization.Reference.GetString("ad-failure"));
					});
			analyticsService.Reference.AdStart(promise, "Reward Video", "Quest Window", "Refresh Quest");
			StatusWindow.Show(promise);

		}
		void OnClaimClick()
		{
			questService.Reference.CompleteQuest(Item);
			// Stops repeat taps from completing the quest twice; OnDisplay enables the button
			// again.
			claimButton.interactable = false;
		}
		protected override void OnInitialize(QuestData item)
		{
			// Live means present and not granted; only live quests show the active objects and set
			// up their rewards.
			bool state = Item == null || Item.Granted ? false : true;
			activeObjects.SetActive(state);
			timerVisuals.SetActive(false);
			inactiveObjects.SetActive(!state);
			if (!state)
				return;

			rewardVisualizer.Initialize(Item.Rewards);
		}
		void OnAdWatched()
		{
			questService.Reference.CancelQuest(Item);
		}
	}
}
