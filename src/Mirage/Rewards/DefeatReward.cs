/*
 * Marker reward for a lost match: type Defeat, amount 1, no ad upgrade and no visuals.
 */
using UnityEngine;
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
	public class DefeatReward : Reward
	{
		public override RewardDisplay.RewardType RewardType
		{
			get { return RewardDisplay.RewardType.Defeat; }
		}

		public DefeatReward()
			: base(1, false)
		{
		}

		public override GameObject GetVisuals()
		{
			return null;
		}
	}
}
