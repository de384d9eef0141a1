/*
 * Soft currency resource bound to the serialized type "soft". It supplies a localized name, the
 * analytics keys its totals are stored under, and the asset paths for its visuals.
 */
using Pelsara.Mirage.Analytics;
using Pelsara.Framework.Localization.UI;
using UnityEngine;

namespace Pelsara.Mirage.Resources
{
    [ResourceTypeForSerializedType("soft")]
    public class Gold : Resource
    {
        public Gold(int amount) : base(amount)
        {
        }

        public override string Name
        {
            get { return localizationKey.Localize(); }
        }

        private const string LOCALIZATION_STR = "resource-soft";

        /// <summary>
        /// Static, so one key is built with no localization parameters and shared by every Gold
        /// instance.
        /// </summary>
        private static readonly LocalizationKey localizationKey = new LocalizationKey(LOCALIZATION_STR, new LocalizationParameterDelegate[0]);

        protected override AnalyticsDataKey balanceKey
        {
            get { return AnalyticsDataKey.GoldBalance; }
        }

        protected override AnalyticsDataKey amountBoughtKey
        {
            get { return AnalyticsDataKey.GoldBought; }
        }

        protected override AnalyticsDataKey amountEarnedKey
        {
            get { return AnalyticsDataKey.GoldEarned; }
        }

        protected override AnalyticsDataKey amountSpentKey
        {
            get { return AnalyticsDataKey.GoldSpent; }
        }

        /// <summary>
        /// Reward visual thresholds: 1–70 loads variant 1, 71–100 variant 2, 101–250 variant 3,
        /// 251–1000 variant 4, 1001–2500 variant 5, and above 2500 variant 6. Zero or less loads
        /// variant 7.
        /// </summary>
        private readonly int[] amountRanges = new int[] {70, 100, 250, 1000, 2500};

        public override GameObject GetVisuals()
        {
            return UnityEngine.Resources.Load("TEMP_ResourcesVisuals/SoftCurrency_ResourceVisuals") as GameObject;
        }

        public override GameObject GetRewardVisuals(int amount)
        {
            return GetRewardVisualsByAmount(amount, amountRanges, "RewardVisuals/SoftCurrency_RewardVisuals");
        }

        public override Sprite GetSprite()
        {
            // Resolves to "TEMP_ResourcesVisuals/SoftCurrency_icon".
            return UnityEngine.Resources.Load<Sprite>(string.Format("TEMP_ResourcesVisuals/{0}_icon", "SoftCurrency"));
        }
    }
}
