/*
 * Wildcard resource that ties its balance, bought, earned and spent amounts to wildcard analytics
 * keys, localizes its display name, and loads its prefabs from Resources.
 */
using Pelsara.Framework.Localization.UI;
using Pelsara.Mirage.Analytics;
using UnityEngine;

namespace Pelsara.Mirage.Resources
{
	[ResourceTypeForSerializedType("wildcard")]
	public class WildCard : Resource
	{
		/// <summary>
		/// LOCALIZATION_STR is declared further down, but as a compile-time const it already has
		/// its value when this static field initializes.
		/// </summary>
		public static LocalizationKey LocalizationKey = new LocalizationKey(LOCALIZATION_STR);

		protected override AnalyticsDataKey balanceKey
		{
			get { return AnalyticsDataKey.WildcardBalance; }
		}

		protected override AnalyticsDataKey amountBoughtKey
		{
			get { return AnalyticsDataKey.WildcardBought; }
		}

		protected override AnalyticsDataKey amountEarnedKey
		{
			get { return AnalyticsDataKey.WildcardEarned; }
		}

		protected override AnalyticsDataKey amountSpentKey
		{
			get { return AnalyticsDataKey.WildcardSpent; }
		}

		public WildCard(int amount)
			: base(amount)
		{
		}

		private const string LOCALIZATION_STR = "resource-wildcard";

		public override string Name
		{
			get { return LocalizationKey.Localize(); }
		}

		public override GameObject GetVisuals()
		{
			return UnityEngine.Resources.Load("TEMP_ResoucesVisuals/WildCard_ResourceVisuals") as GameObject;
		}

		public override GameObject GetRewardVisuals(int amount)
		{
			// The amount argument is not used, so every amount gets the same prefab.
			return UnityEngine.Resources.Load<GameObject>("RewardVisuals/WildcardCurrency_RewardVisuals");
		}
	}
}
