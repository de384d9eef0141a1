/*
 * Gem currency resource bound to the serialized type "hard". It supplies a localized name, the
 * analytics keys its totals are stored under, and the asset paths for its visuals.
 */
using Pelsara.Mirage.Analytics;
using Pelsara.Framework.Localization.UI;
using UnityEngine;

namespace Pelsara.Mirage.Resources
{
    [ResourceTypeForSerializedType("hard")]
    public class Gems : Resource
    {
        public Gems(int amount) : base(amount)
        {
        }

        public override string Name
        {
            get { return localizationKey.Localize(); }
        }

        private const string LOCALIZATION_STR = "resource-hard";

        /// <summary>
        /// Static, so one key is built with no localization parameters and shared by every Gems
        /// instance.
        /// </summary>
        private static readonly LocalizationKey localizationKey = new LocalizationKey(LOCALIZATION_STR, new LocalizationParameterDelegate[0]);

        protected override AnalyticsDataKey balanceKey
        {
            get { return AnalyticsDataKey.GemsBalance; }
        }

        protected override AnalyticsDataKey amountBoughtKey
        {
            get { return AnalyticsDataKey.GemsBought; }
        }

        protected override AnalyticsDataKey amountEarnedKey
        {
            get { return AnalyticsDataKey.GemsEarned; }
        }

        protected override AnalyticsDataKey amountSpentKey
        {
            get { return AnalyticsDataKey.GemsSpent; }
        }

        /// <summary>
        /// Reward visual thresholds: 1–30 loads variant 1, 31–100 variant 2, 101–200 variant 3,
        /// 201–500 variant 4, 501–1000 variant 5, and above 1000 variant 6. Zero or less loads
        /// variant 7.
        /// </summary>
        private readonly int[] amountRanges = new int[] {30, 100, 200, 500, 1000};

        public override GameObject GetVisuals()
        {
            return UnityEngine.Resources.Load("TEMP_ResourcesVisuals/HardCurrency_ResourceVisuals") as GameObject;
        }

        public override GameObject GetRewardVisuals(int amount)
        {
            return GetRewardVisualsByAmount(amount, amountRanges, "RewardVisuals/HardCurrency_RewardVisuals");
        }

        public override Sprite GetSprite()
        {
            // Resolves to "TEMP_ResourcesVisuals/HardCurrency_icon".
            return UnityEngine.Resources.Load<Sprite>(string.Format("TEMP_ResourcesVisuals/{0}_icon", "HardCurrency"));
        }
    }
}
