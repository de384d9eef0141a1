/*
 * Represents a card as owned in the player's collection rather than in a match. It wraps a
 * template with a mutable level and experience, and every template-derived value is computed at
 * the current level when read. Id and CardId both return the template id, so two entries built
 * from the same template share an id.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Configs.General;
using UnityEngine;

namespace Pelsara.Mirage.Client.Cards
{
    public class CollectionCard : ICollectionCard, IVisualizableAsCard, ICardName, ICardKingdom, ILocalizationKey
    {
        private CardTemplate cardTemplate;
        protected int level = 1;
        /// <summary>
        /// -1 marks experience that has not been set.
        /// </summary>
        private int currentExperience = -1;

        public CollectionCard(CardTemplate cardTemplate, int level)
        {
            this.level = level;
            this.cardTemplate = cardTemplate;
        }

        public CardTemplate CardTemplate => cardTemplate;
        public string CardName => cardTemplate.CardName;

        public string Id => cardTemplate.Id;
        public string CardId => cardTemplate.Id;

        public string LocalizationKey => cardTemplate.LocalizationKey;
        public int ManaCost => cardTemplate.GetManaCost(level);

        public Rarity Rarity => cardTemplate.Rarity;

        public Ability Ability => cardTemplate.GetAbility(level);

        public UI.CardVisualization.CardVisualsDataItem Visuals => cardTemplate.Visuals;

        public Kingdom Kingdom => cardTemplate.Kingdom;

        public CardType CardType => cardTemplate.CardType;
        public int Level { get => level; set => level = value; }
        public int CurrentExperience { get => currentExperience; set => currentExperience = value; }
        public int TargetExperience => GeneralConfig.GetTargetExperience(cardTemplate.Rarity, level);
        /// <summary>
        /// Float division: 30 of a 120 target gives 0.25, an unset -1 gives a negative value, and a
        /// zero target gives infinity or NaN instead of throwing.
        /// </summary>
        public float ExperienceProgress => (float)currentExperience / (float)TargetExperience;
    }
}
