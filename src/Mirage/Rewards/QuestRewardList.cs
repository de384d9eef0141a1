/*
 * Groups several quest rewards as one quest-type reward with amount 1, no ad upgrade and no
 * visuals.
 */
using System.Collections.Generic;
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
using UnityEngine;

namespace Pelsara.Mirage.Rewards
{
	public class QuestRewardList : Reward
	{
		private List<QuestReward> questRewards;

		public IList<QuestReward> QuestRewards
		{
			// Read-only wrapper over the stored list, not a copy.
			get { return questRewards.AsReadOnly(); }
		}

		public QuestRewardList(List<QuestReward> questRewards) 
			: base(1, false)
		{
			this.questRewards = questRewards;
		}

		public override RewardDisplay.RewardType RewardType
		{
			get { return RewardDisplay.RewardType.Quest; }
		}

		public override GameObject GetVisuals()
		{
			return null;
		}
	}
}
