/*
 * Marker reward for a won match: type Victory, amount 1, no ad upgrade and no visuals.
 */
using UnityEngine;
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
	public class VictoryReward : Reward
	{
		public override RewardDisplay.RewardType RewardType
		{
			get { return RewardDisplay.RewardType.Victory; }
		}

		public VictoryReward() : base (1, false)
		{
		}

		public override GameObject GetVisuals()
		{
			return null;
		}
	}
}
