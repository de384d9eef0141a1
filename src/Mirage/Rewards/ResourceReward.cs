/*
 * Reward of an amount of a named resource, resolved through the resource service. The constructor
 * looks the resource up at once, and the Resource property and GetVisuals repeat the lookup if it
 * came back null. GetVisuals instantiates the resource's reward prefab, and ReleaseVisuals
 * destroys that instance.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Resources;
using UnityEngine;
using Pelsara.Mirage.UI.Windows;
using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
using RewardType = Pelsara.Mirage.UI.Windows.RewardDisplay.RewardType;

namespace Pelsara.Mirage.Rewards
{
	public class ResourceReward : Reward
	{
		/// <summary>
		/// Static, so all resource rewards share one service reference.
		/// </summary>
		protected static ServiceReference<IResourceService> remoteResourceService = new ServiceReference<IResourceService>();

		private Resource resource;
		private string resourceID;
		private GameObject rewardVisuals;

		public Resource Resource
		{
			get
			{
				if (resource == null)
				{
					resource = remoteResourceService.Reference.GetResource(resourceID);
				}
				return resource;
			}
		}

		public override RewardDisplay.RewardType RewardType
		{
			get
			{
				// Reads the field rather than the Resource property, so no lookup happens here; a
				// null or unlisted resource falls back to Gold.
				if (resource is Gold)
				{
					return RewardType.Gold;
				}
				else if (resource is Gems)
				{
					return RewardType.Gem;
				}
				else if (resource is WildCard)
				{
					return RewardType.Wildcard;
				}

				return RewardType.Gold;
			}
		}

		public ResourceReward(string resourceID, int amount, bool hasAdUpgrade = false)
			: base(amount, hasAdUpgrade)
		{
			this.resourceID = resourceID;
			resource = remoteResourceService.Reference.GetResource(resourceID);
		}

		public override GameObject GetVisuals()
		{
			if (resource == null)
			{
				resource = remoteResourceService.Reference.GetResource(resourceID);
			}

			GameObject loadedPrefab = resource.GetRewardVisuals(amount);

			// With no prefab, the previous instance is returned, which is null on the first call.
			if (loadedPrefab != null)
			{
				rewardVisuals = Object.Instantiate(loadedPrefab);
			}

			return rewardVisuals;
		}

		public override void ReleaseVisuals()
		{
			Object.Destroy(rewardVisuals);
		}
	}
}
