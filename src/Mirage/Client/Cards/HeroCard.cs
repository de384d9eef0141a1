/*
 * A hero card in a match that fixes CardType to Hero and keeps a typed hero template so unit
 * types, movement and strength can be read at the card's level.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Client.Cards
{
    public sealed class HeroCard : Card, IVisualizableAsUnitCard, IVisualizableAsBuildingCard, IVisualizableAsCard, ICardName, ICardKingdom, ILocalizationKey
    {
        private HeroCardTemplate cardTemplate;

        public HeroCard(string id, HeroCardTemplate cardTemplate, Player owner, int level) : base(id, cardTemplate, owner, level)
        {
            this.cardTemplate = cardTemplate;
        }

        public override CardType CardType => CardType.Hero;
        public List<UnitType> UnitTypes => cardTemplate.UnitTypes;
        public int Movement => cardTemplate.GetMovement(level);
        public int Strength => cardTemplate.GetStrength(level);
    }
}
