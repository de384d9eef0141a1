/*
 * Turns reward config data into typed lists of resource, card and pack rewards. Each resources
 * entry becomes a ResourceReward with its key as the id and its value as the amount. Each card id
 * becomes a CardReward of amount 1, and each chest key becomes a PackReward of amount 1 with empty
 * contents. It is not a Reward itself, and its GetVisuals returns null.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Client;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
using RewardType = Pelsara.Mirage.UI.Windows.RewardDisplay.RewardType;
using Pelsara.Mirage.Graphics;

namespace Pelsara.Mirage.Rewards
{
	public class RewardCollection
	{
		private List<ResourceReward> resourceRewards;
		private List<CardReward> cardRewards;
		private List<PackReward> packRewards;

		public List<ResourceReward> ResourceRewards
		{
			get { return resourceRewards; }
		}

		public List<CardReward> CardRewards
		{
			get { return cardRewards; }
		}

		public List<PackReward> PackRewards
		{
			get { return packRewards; }
		}

		public RewardCollection(RewardConfigData data)
		{
			resourceRewards = new List<ResourceReward>();
			foreach (KeyValuePair<string, int> keyValuePair in data.resources)
			{
				// For example, an entry soft with value 50 gives ResourceReward(soft, 50).
				resourceRewards.Add(new ResourceReward(keyValuePair.Key, keyValuePair.Value));
			}

			cardRewards = new List<CardReward>();
			for (int i = 0; i < data.cards.Length; i++)
			{
				cardRewards.Add(new CardReward(data.cards[i], 1));
			}

			packRewards = new List<PackReward>();
			foreach (KeyValuePair<string, ChestConfigData> keyValuePair in data.chests)
			{
				// Only the chest key is used; the ChestConfigData value is not read.
				packRewards.Add(new PackReward(keyValuePair.Key, new List<CardReward>(), 1));
			}
		}

		public virtual GameObject GetVisuals()
		{
			return null;
		}

		/// <summary>
		/// Releases the visuals on this reward object. Not all visuals need to be released, use only when prompted.
		/// </summary>
		public virtual void ReleaseVisuals()
		{

		}
	}
}
