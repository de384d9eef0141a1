/*
 * A unit card shown in the collection, adding movement, strength and unit types read from its
 * typed unit template at the current level, which the base Level setter can change.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Configs.Units;
using UnityEngine;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Client.Cards
{
    public class CollectionUnitCard : CollectionCard, IVisualizableAsUnitCard, IVisualizableAsBuildingCard, IVisualizableAsCard, ICardName, ICardKingdom, ILocalizationKey
    {
        private UnitCardTemplate cardTemplate;
        public CollectionUnitCard(UnitCardTemplate cardTemplate, int level) : base(cardTemplate, level)
        {
            this.cardTemplate = cardTemplate;
        }

        public int Movement => cardTemplate.GetMovement(level);
        public int Strength => cardTemplate.GetStrength(level);
        public List<UnitType> UnitTypes => cardTemplate.UnitTypes;
    }
}
