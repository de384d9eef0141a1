/*
 * A building card shown in the collection that reads Strength from its typed template at the
 * current level, so it follows later changes through the Level setter.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.General;
using UnityEngine;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Client.Cards
{
    public class CollectionBuildingCard : CollectionCard, IVisualizableAsBuildingCard, IVisualizableAsCard, ICardName, ICardKingdom, ILocalizationKey
    {
        private BuildingCardTemplate cardTemplate;
        public CollectionBuildingCard(BuildingCardTemplate cardTemplate, int level) : base(cardTemplate, level)
        {
            this.cardTemplate = cardTemplate;
        }

        public int Strength => cardTemplate.GetStrength(level);
    }
}
