/*
 * Groups several card rewards as one card-type reward with amount 1, no ad upgrade and no visuals
 * of its own.
 */
using System.Collections.Generic;
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
using UnityEngine;

namespace Pelsara.Mirage.Rewards
{
	public class CardRewardList : Reward
	{
		private List<CardReward> cardRewards;

		public IList<CardReward> CardRewards
		{
			// AsReadOnly wraps the stored list, so callers see later changes to it but cannot
			// modify it.
			get { return cardRewards.AsReadOnly(); }
		}

		public CardRewardList(List<CardReward> cardRewards)
			: base(1, false)
		{
			this.cardRewards = cardRewards;
		}

		public override RewardDisplay.RewardType RewardType
		{
			get { return RewardDisplay.RewardType.Card; }
		}

		public override GameObject GetVisuals()
		{
			return null;
		}
	}
}
