using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Widgets.Buttons;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	/// <summary>
	/// The reward display window, this shows all those animations you see when you win rewards from winning
	/// ranked matches, upgrading to a new league, unboxing a reward, etc.
	/// This class acts as the controller on a given reward progression sequence and simply loops through
	/// all the rewards in order sequencially.
	/// </summary>
	public class RewardDisplayWindow : Window, IOnBackButtonPressed
	{
		// Reference all the different reward UI types in order.
		[SerializeField, EnumAsIndex(typeof(RewardType))]
		private BaseRewardGUI[] rewardGuis = null;

		[SerializeField] private ContinueInput continueButton = null; // Allows us to tap way from rewards to continue
		[SerializeField] private TextButtonSubPrefab upgradeButton = null; // Button to show when we can ungrade
		[SerializeField] private TextButtonSubPrefab skipButton = null; // Button to skip to end of reward display
		[SerializeField] private TextMeshPro[] newLabels = null;

		private IWindow previousWindow = null;
		private ServiceReference<ICardConfigManager> cardConfigService;
		private bool displayingReward = false;
		private bool skipped = false;

		public Promises.IPromise Show(ProgressReward progressReward)
		{
			// Remove upgrade and skip buttons, these won't show again until the window has animated in
			upgradeButton.gameObject.SetActive(false);
			skipButton.gameObject.SetActive(false);
			TutorialWindow tutorialWindow = windowService.Reference.GetWindow<TutorialWindow>();
			tutorialWindow.CloseCurrentTutorial();
			tutorialWindow.Close();
			return Promises.Promise.Routine(DisplayRewardsEnumerator(progressReward));
		}

		private IEnumerator DisplayRewardsEnumerator(ProgressReward progressReward)
		{
			// Captured before Open() so this window itself is not stored as the one to return to.
			previousWindow = windowService.Reference.FocussedWindow;
			yield return null;
			Open();
			displayingReward = true;
			skipped = false;
			skipButton.gameObject.SetActive(false);
			skipButton.Instance.Button.onClick.AddListener(() =>
																 {
																	 skipped = true;
																	 skipButton.gameObject.SetActive(false);
																 });
			BaseRewardGUI oldRewardGUI = null;
			BaseRewardGUI newRewardGUI = null;
			for (int i = 0; i < progressReward.Rewards.Count; i++)
			{
				Reward reward = progressReward.Rewards[i];

				oldRewardGUI = newRewardGUI;
				newRewardGUI = GetDisplayForRewardType(reward.RewardType);

				if (newRewardGUI != oldRewardGUI)
				{
					if (oldRewardGUI != null)
					{
						oldRewardGUI.gameObject.SetActive(false);
					}

					newRewardGUI.gameObject.SetActive(true);
				}
				
				newRewardGUI.Setup(reward);
				// Runs each GUI as its own routine so that a skip can stop it part-way.
				Routine routine = Routine.Start(newRewardGUI.ShowEnumerator());

				// Polled once per frame. Skipping ends the current reward and every reward after
				// it, because skipped stays true.
				while (!routine.Ended && !skipped)
				{
					yield return null;
				}

				if (!routine.Ended)
				{
					// A skipped GUI still runs HideEnumerator below, so its buttons and listeners
					// are reset.
					routine.Kill();
				}

				
				if (i >= progressReward.Rewards.Count - 1)
				{
					bool won = progressReward.Rewards.Any(r => r.RewardType == RewardType.Victory);

					if (won)
					{
						bool promotion = progressReward.Rewards.Any(r => (r.RewardType == RewardType.Rank) && (r.Amount > 0));

						if (promotion)
						{
							// Fires only once, after the last reward, and only when the sequence
							// holds a Victory and a Rank reward with a positive amount.
							KongregateAPI.GetAPI().Analytics.AddEvent("swrve.rewards_end", new System.Collections.Generic.Dictionary<string, object>());
						}
					}
				}

				// We've done all those animations, hide the previous one
				yield return newRewardGUI.HideEnumerator();
			}

			if (newRewardGUI != null)
			{
				newRewardGUI.gameObject.SetActive(false);
			}

			// Removes the skip lambda added at the start, so the next Show does not stack
			// handlers.
			skipButton.Instance.Button.onClick.RemoveAllListeners();
			displayingReward = false;
			Close();

			Debug.Log("ReturnToPreviousScreen = " + progressReward.ReturnToPreviousScreen + "      previousWindow = " + previousWindow);

			if (progressReward.ReturnToPreviousScreen && previousWindow != null)
			{
				windowService.Reference.Open(previousWindow);
			}
		}

		// Get the code responsible for display the reward animation for a particular reward type
		private BaseRewardGUI GetDisplayForRewardType(RewardType rewardType)
		{
			// rewardGuis is laid out by RewardType value through EnumAsIndex. Any reordering of
			// the enum must be matched in the serialized array.
			int index = (int)rewardType;

			if (!rewardGuis.IsIndexInRange(index))
			{
				return null;
			}

			return rewardGuis[index];
		}

		// Skip to the end of the reward sequence
		public void OnBackButtonPressed()
		{
			// The back button skips only while the skip button is visible.
			if (skipButton.gameObject.active)
			{
				skipped = true;
			}
		}
	}
}
