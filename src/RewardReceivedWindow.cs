/*
 * Finds the shared RewardReceivedWindow through the window service and stores on it the callback
 * given to Show.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Rewards;
using Pelsara.Framework.Core.ServiceLocator;

public class RewardReceivedWindow : Window
{
	private Action onFinished = null;
	public static void Show(Action onFinished, List<Reward> rewards)
	{
		ServiceReference<IWindowService> windowService  = default(ServiceReference<IWindowService>);
		RewardReceivedWindow rewardWindow = windowService.Reference.GetWindow<RewardReceivedWindow>();
		rewardWindow.onFinished = onFinished;
	}
}
