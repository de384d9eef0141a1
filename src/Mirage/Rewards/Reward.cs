using UnityEngine;
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
	/// <summary>
	/// Base type for anything shown as a reward; subclasses choose the display type and may build
	/// visuals.
	/// </summary>
	public abstract class Reward
	{
		/// <summary>
		/// Serialized so Unity keeps the amount, while the ad-upgrade flag is set only in the
		/// constructor.
		/// </summary>
		[SerializeField]
		protected int amount;
		private bool hasAdUpgrade;

		public abstract RewardDisplay.RewardType RewardType { get; }

		public int Amount
		{
			get { return amount; }
		}

		public bool HasAdUpgrade
		{
			get { return hasAdUpgrade; }
		}

		public abstract GameObject GetVisuals();

		public Reward(int amount, bool hasAdUpgrade)
		{
			this.amount = amount;
			this.hasAdUpgrade = hasAdUpgrade;
		}

		/// <summary>
		/// Release the visuals. Not always necessary but can be used for some
		/// reward instances.
		/// </summary>
		public virtual void ReleaseVisuals()
		{
			
		}
	}
}
