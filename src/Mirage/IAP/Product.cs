/*
 * Defines the base for purchasable products, built from a product config and an optional discount
 * config. The constructor copies the fixed fields and converts the Unix timestamps to DateTime.
 * Initialize must then be called: it builds the reward lists from the config's chests, resources
 * and cards, subscribes to language changes and fills Title and Description. LocalizeText looks up
 * the localized strings and replaces each curly-brace tag in the description with a total summed
 * from those rewards. The discount and boost flags are worked out on every read against the timer
 * service's server time, and subclasses supply Purchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Timers;
using Promises;
using UnityEngine.Purchasing;

namespace Pelsara.Mirage.IAP {
    public abstract class Product : IProduct {
        protected ProductConfigData data;
        protected DiscountsConfigData discountData;
        /// <summary>
        /// A default(DateTime) in both start and end means no discount data, and isDiscountActive
        /// checks for that pair before it queries the timer service.
        /// </summary>
        private DateTime discountStart = default(DateTime);
        private DateTime discountEnd = default(DateTime);

        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
        private ServiceReference<TimerService> timerService = new ServiceReference<TimerService>();
        protected List<CardReward> cardRewards;
        protected IEnumerable<ResourceReward> resourceRewards;
        protected List<PackReward> packRewards;
        private DiscountType discountType;

        public Product(string productId, ProductConfigData data, DiscountsConfigData discountData = null) {
            this.data = data;
            this.discountData = discountData;

            IsDeck = data.isDeck;

            ProductId = productId;
            // The config's ttl is read as a Unix timestamp.
            Expiration = DateTimeExtensions.FromUnixTimestamp(data.ttl);
            // Any availability type other than Default marks the product as limited.
            Limited = data.at != AvailabilityType.Default;

            // The discount and boost fields are both filled from the same config entry;
            // discountType alone decides whether IsDiscounted or IsBoosted can become true.
            if (discountData != null) {
                discountType = discountData.type;
                discountStart = DateTimeExtensions.FromUnixTimestamp(discountData.start);
                discountEnd = DateTimeExtensions.FromUnixTimestamp(discountData.end);
                DiscountLabel = discountData.label;
                DiscountedAmount = discountData.amount;
                BoostLabel = discountData.label;
                BoostedAmount = discountData.amount;
            }
        }

        public string ProductId { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }

        public List<Reward> Rewards { get; private set; }
        public bool Limited { get; private set; }
        public DateTime Expiration { get; private set; }
        public bool IsDeck { get; private set; }

        /// <summary>
        /// True only strictly between start and end, both converted with ToLocalTime and compared
        /// with CurrentServerTime. A product without discount data returns false at once.
        /// </summary>
        private bool isDiscountActive {
            get {
                if (discountStart == default(DateTime) && discountEnd == default(DateTime)) {
                    return false;
                }

                DateTime now = timerService.Reference.CurrentServerTime;
                DateTime start = timerService.Reference.ToLocalTime(discountStart);
                DateTime end = timerService.Reference.ToLocalTime(discountEnd);

                return now > start && now < end;
            }
        }

        public bool IsDiscounted {
            get { return isDiscountActive && discountType == DiscountType.Discount; }
        }
        public string DiscountLabel { get; private set; }
        public int DiscountedAmount { get;  private set; }

        public bool IsBoosted {
            get { return isDiscountActive && discountType == DiscountType.Boost; }
        }
        public string BoostLabel { get; private set; }
        public int BoostedAmount { get; private set; }

        public ProductType ProductType { get; private set; }
        public ShopCategory Category { get; private set; }

        /// <summary>
        /// The reward lists built here are read by LocalizeText, so this must run before it.
        /// Rewards holds packs first, then resources, then cards, and Rewards[0] supplies the title
        /// amount.
        /// </summary>
        public void Initialize() {
            Rewards = new List<Reward>();

            //parse packs
            packRewards = data.rewards.chests.Select(kvp => new PackReward(kvp.Key, new List<CardReward>(),
                kvp.Value.cardsAmount, false)).ToList();
            Rewards.AddRange(packRewards.Cast<Reward>().ToList());

            //parse resources
            resourceRewards = data.rewards.resources.Select(kvp => new ResourceReward(kvp.Key, kvp.Value, false));
            Rewards.AddRange(resourceRewards.Cast<Reward>().ToList());

            //parse cards
            cardRewards = new List<CardReward>();
            // Each card id becomes its own CardReward of amount 1, so a repeated id gives separate
            // entries.
            for (int i = 0; i < data.rewards.cards.Length; i++) {
                cardRewards.Add(new CardReward(data.rewards.cards[i], 1, false));
            }
            Rewards.AddRange(cardRewards.Cast<Reward>().ToList());

            // The subscription rebuilds Title and Description whenever the language changes; the
            // direct call fills them for the current language.
            localization.Reference.OnLanguageChangeEvent += LocalizeText;
            LocalizeText(localization.Reference);

            Category = data.category;
            ProductType = data.consumption;
        }

        /// <summary>
        /// With no rewards, only Description is set: Title keeps its previous value and description
        /// tags are not expanded.
        /// </summary>
        private void LocalizeText(ILocalizationService localization) {
            if (Rewards.Count == 0) {
                Description = localization.GetString("PRODUCT-DESCRIPTION-" + ProductId.ToUpper());
                return;
            }
            // The title amount is BoostedAmount while a boost is active, otherwise the first
            // reward's amount. Example: no packs and resources {gold: 500} gives 500.
            int rewardAmount = IsBoosted ? BoostedAmount : Rewards[0].Amount;
            Title = localization.GetString("PRODUCT-" + ProductId.ToUpper());
            // Only titles that contain a {0} placeholder receive the amount, formatted with
            // LocalizeNumber.
            if (Rewards.Count > 0 && Title.Contains("{0}")) {
                
                Title = string.Format(Title, localization.LocalizeNumber(rewardAmount));
            }

            Description = localization.GetString("PRODUCT-DESCRIPTION-" + ProductId.ToUpper());
            // parse description tags
            while (Description.Contains("{")) {
                int firstCurly = Description.IndexOf('{');
                int lastCurly = Description.IndexOf('}');

                // True when '}' is missing (IndexOf returns -1) or comes before '{'. The whole
                // description then becomes "INVALID STR". "{}" passes this check with an empty
                // tag.
                if (lastCurly - firstCurly - 1 < 0) {
                    Description = "INVALID STR";
                    break;
                }

                string tagName = Description.Substring(firstCurly + 1, lastCurly - firstCurly - 1);
                int tagValue = 0;
                // A resource tag matches the resource id lowercased, while the tag is compared as
                // written, so only lowercase tags can match. The amounts of all matching resources
                // are added up.
                var resources = resourceRewards.Where(rr => rr.Resource.Id.ToLower() == tagName).ToList();
                for (int i = 0; i < resources.Count; i++) {
                    tagValue += resources[i].Amount;
                }
                // The "cards" tag adds each pack's card amount; any other tag skips the packs.
                for (int i = 0; i < packRewards.Count; i++) {
                    switch (tagName) {
                        case "cards":
                            tagValue += packRewards[i].Amount;
                            break;
                        default:
                            continue;
                    }
                }
                // For "cards", each single card adds 1 and continue skips the rarity test. For
                // other tags, a card adds 1 when its lowercased rarity equals the tag. Example:
                // one pack of 5 cards plus two cards gives {cards} = 7.
                for (int i = 0; i < cardRewards.Count; i++) {
                    switch (tagName) {
                        case "cards":
                            tagValue += 1;
                            continue;
                        default:
                            break;
                    }

                    if (tagName == cardRewards[i].CardTemplate.Rarity.ToString().ToLower()) {
                        tagValue += 1;
                    }
                }

                Description = Description.Replace("{" + tagName + "}", tagValue.ToString());
            }
        }

        /// <summary>
        /// Only Expiration is taken from the other product.
        /// </summary>
        public void Update(IProduct product) {
            Expiration = product.Expiration;
        }

        public abstract Promises.IPromise Purchase();
    }
}
