/*
 * Reward of a card pack identified by its id, together with its card contents. GetVisuals loads
 * the pack prefab by id from Resources and instantiates a new copy on each call.
 */
using System.Collections.Generic;
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
using UnityEngine;

namespace Pelsara.Mirage.Rewards
{
	public class PackReward : Reward
	{
		private string packId;
		private List<CardReward> content;

		public string PackId
		{
			get { return packId; }
		}

		public List<CardReward> Content
		{
			get { return content; }
		}

		public override RewardDisplay.RewardType RewardType
		{
			get { return RewardDisplay.RewardType.CardPack; }
		}

		public PackReward(string packId, List<CardReward> content, int amount, bool hasAdUpgrade = false)
			: base(amount, hasAdUpgrade)
		{
			this.packId = packId;
			this.content = content;
		}

		public override GameObject GetVisuals()
		{
			GameObject loadedPackVisuals = UnityEngine.Resources.Load<GameObject>(string.Format("TEMP_PackVisuals/{0}", packId));

			// An id with no prefab falls back to the basic-pack prefab; for example, packId p1
			// tries TEMP_PackVisuals/p1 first.
			if (loadedPackVisuals == null)
			{
				loadedPackVisuals = UnityEngine.Resources.Load<GameObject>(string.Format("TEMP_PackVisuals/{0}", "basic-pack"));
			}

			return Object.Instantiate(loadedPackVisuals);
		}

		public override void ReleaseVisuals()
		{
			base.ReleaseVisuals();
		}
	}
}
