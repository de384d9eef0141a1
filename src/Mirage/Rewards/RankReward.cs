/*
 * Reward for a change in trophy count, keeping the old and new counts and showing no visuals.
 */
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
using UnityEngine;

namespace Pelsara.Mirage.Rewards
{
	public class RankReward : Reward
	{
		public override RewardDisplay.RewardType RewardType
		{
			get { return RewardDisplay.RewardType.Rank; }
		}

		public int OldTrophyCount { get; private set; }

		public int NewTrophyCount { get; private set; }

		/// <summary>
		/// The amount is the difference: going from 120 to 135 trophies gives 15, and a drop gives
		/// a negative amount.
		/// </summary>
		public RankReward(int oldTrophyCount, int newTrophyCount) 
			: base(newTrophyCount - oldTrophyCount, false)
		{
			OldTrophyCount = oldTrophyCount;
			NewTrophyCount = newTrophyCount;
		}

		public override GameObject GetVisuals()
		{
			return null;
		}
	}
}
