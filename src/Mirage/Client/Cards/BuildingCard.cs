/*
 * A building card in a match that fixes CardType to Building and keeps a typed template so
 * Strength can be read at the card's level.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Client.Cards
{
    public sealed class BuildingCard : Card, IVisualizableAsBuildingCard, IVisualizableAsCard, ICardName, ICardKingdom, ILocalizationKey
    {
        private BuildingCardTemplate cardTemplate;

        public BuildingCard(string id, BuildingCardTemplate cardTemplate, Player owner, int level) : base(id, cardTemplate, owner, level)
        {
            this.cardTemplate = cardTemplate;
        }

        public override CardType CardType => CardType.Building;
        /// <summary>
        /// Recomputed on each read from the stored level.
        /// </summary>
        public int Strength => cardTemplate.GetStrength(level);
    }
}
