/*
 * A unit card in a match that fixes CardType to Unit and keeps a typed unit template so unit
 * types, movement and strength can be read at the card's level.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Client.Cards
{
    public sealed class UnitCard : Card, IVisualizableAsUnitCard, IVisualizableAsBuildingCard, IVisualizableAsCard, ICardName, ICardKingdom, ILocalizationKey
    {
        private UnitCardTemplate cardTemplate;

        public UnitCard(string id, UnitCardTemplate cardTemplate, Player owner, int level) : base(id, cardTemplate, owner, level)
        {
            this.cardTemplate = cardTemplate;
        }

        public override CardType CardType => CardType.Unit;
        public List<UnitType> UnitTypes => cardTemplate.UnitTypes;
        public int Movement => cardTemplate.GetMovement(level);
        public int Strength => cardTemplate.GetStrength(level);
    }
}
