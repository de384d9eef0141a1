/*
 * Card template for buildings: it reports the Building card type, produces a collection building
 * card for a given level, and reads strength from the per-level config, whose entries are cast to
 * BuildingLevel.
 */
using System;
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Configs.Cards
{
    public class BuildingCardTemplate : CardTemplate, IVisualizableAsBuildingCard
    {
        public BuildingCardTemplate(string id, bool collectible, string name, Rarity rarity, Kingdom kingdom, int manaCost, List<CardLevel> levelConfig, CardVisualsDataItem cardVisualsDataItem)
            : base(id, collectible, name, rarity, kingdom, manaCost, levelConfig, cardVisualsDataItem, null)
        {
        }

        public override CardType CardType
        {
            get
            {
                return CardType.Building;
            }
        }

        public override Client.Cards.CollectionCard GetCollectionCard(int level)
        {
            return new Client.Cards.CollectionBuildingCard(this, level);
        }

        /// <summary>
        /// Uses the template's current Level from the base class.
        /// </summary>
        public int Strength { get { return GetStrength(Level); } }

        public int GetStrength(int level)
        {
            // Levels are 1-based: level 3 reads levelConfig[2]; level 0, or any level above the
            // config count, returns -1.
            int levelIndex = level - 1;

            if (levelIndex < 0 || levelIndex >= levelConfig.Count)
            {
                return -1;
            }

            return (levelConfig[levelIndex] as BuildingLevel).Strength;
        }
    }
}
