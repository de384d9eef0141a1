/*
 * Shows a list of rewards one at a time in a popup, advancing on the OK button or the back button
 * and closing after the last one. The static Show stores the callback and the list on the window
 * found through the window service, then opens it at index zero. Closing triggers the hide
 * handler, which clears the visualizer and runs the callback.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Attributes;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
	public class RewardPopupWindow : Window, IOnWindowInitialized, IOnWindowHide, IOnBackButtonPressed
	{
		private List<Reward> rewards;
		private int currentReward;

		[SerializeField] private RewardVisualizer rewardVisualizer;
		private Action callback;

		[SerializeField] private TextButtonSubPrefab okButton;

		public static void Show(Action callback, params Reward[] rewards)
		{
			Show(callback, new List<Reward>(rewards));
		}

		public static void Show(Action callback, List<Reward> rewards)
		{
			ServiceReference<IWindowService> windowService = default(ServiceReference<IWindowService>);
			var rewardWindow = windowService.Reference.GetWindow<RewardPopupWindow>();
			rewardWindow.callback = callback;
			rewardWindow.rewards = rewards;
			rewardWindow.StartDisplaySequence();
		}

		public void OnWindowInitialized(Window window)
		{
			// The listener is added once at initialization, so repeated shows reuse it.
			okButton.Instance.Button.onClick.AddListener(ShowNextReward);
		}

		void StartDisplaySequence()
		{
			Open();
			currentReward = 0;
			// The list needs at least one reward, since index zero is read right away.
			Display(rewards[currentReward]);
		}

		void Display(Reward reward)
		{
			rewardVisualizer.Reset();
			rewardVisualizer.Initialize(reward);
			rewardVisualizer.Display();
		}

		public void ShowNextReward()
		{
			currentReward++;

			if (currentReward >= rewards.Count)
			{
				Close();
			}
			else
			{
				Display(rewards[currentReward]);
			}
		}

		public void OnWindowHide()
		{
			rewardVisualizer.Reset();
			callback();
		}

		public void OnBackButtonPressed()
		{
			ShowNextReward();
		}
	}
}
