/*
 * Soft-resource reward for a ranked win, always marked with an ad upgrade and carrying bonus-star
 * and first-win flags.
 */
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
	public class RankedWinReward : ResourceReward
	{
		private bool hasBonusStar;
		private bool hasFirstWin;

		public bool HasBonusStar
		{
			get
			{
				return hasBonusStar;
			}
		}

		public bool HasFirstWin
		{
			get
			{
				return hasFirstWin;
			}
		}

		/// <summary>
		/// Overrides the resource-based mapping of ResourceReward, so the display always uses
		/// RankedWin.
		/// </summary>
		public override RewardDisplay.RewardType RewardType
		{
			get { return RewardDisplay.RewardType.RankedWin; }
		}

		public RankedWinReward(int amount, bool hasBonusStar, bool hasFirstWin) 
			: base("soft", amount, true)
		{
			this.hasBonusStar = hasBonusStar;
			this.hasFirstWin = hasFirstWin;
		}
	}
}
