/*
 * A hero card shown in the collection, adding movement, strength and unit types read from its
 * typed hero template at the current, settable level.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Client.Cards
{
    public class CollectionHeroCard : CollectionCard, IVisualizableAsUnitCard, IVisualizableAsBuildingCard, IVisualizableAsCard, ICardName, ICardKingdom, ILocalizationKey
    {
        private HeroCardTemplate cardTemplate;
        public CollectionHeroCard(HeroCardTemplate cardTemplate, int level) : base(cardTemplate, level)
        {
            this.cardTemplate = cardTemplate;
        }

        public int Movement => cardTemplate.GetMovement(level);
        public int Strength => cardTemplate.GetStrength(level);
        public List<UnitType> UnitTypes => cardTemplate.UnitTypes;
    }
}
