/*
 * Reward that wraps one quest progress update. Its amount is the progress gained, and its quest
 * data and progress values are read straight from the update. It has no visuals.
 */
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
using UnityEngine;

namespace Pelsara.Mirage.Rewards
{
	public class QuestReward : Reward
	{
		private QuestUpdate questUpdate;

		public override RewardDisplay.RewardType RewardType
		{
			get { return RewardDisplay.RewardType.Quest; }
		}

		public QuestData QuestData
		{
			get { return questUpdate.QuestData; }
		}

		public int CurrentProgress
		{
			get { return questUpdate.CurrentProgress; }
		}

		public int ProgressGained
		{
			get { return questUpdate.ProgressGained; }
		}

		public int NewProgress
		{
			get { return questUpdate.NewProgress; }
		}

		/// <summary>
		/// The amount is fixed here from ProgressGained, and the update itself is kept for the
		/// other properties.
		/// </summary>
		public QuestReward(QuestUpdate update) : base(update.ProgressGained, false)
		{
			questUpdate = update;
		}

		public override GameObject GetVisuals()
		{
			return null;
		}
	}
}
