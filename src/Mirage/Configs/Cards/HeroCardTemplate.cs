/*
 * Hero card template adding movement, unit types and per-level strength to CardTemplate. Strength
 * comes from the HeroLevel entry for the requested level. Movement is a single value shared by
 * every level, and the collection card it produces is a CollectionHeroCard.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.CardVisualization;

namespace Pelsara.Mirage.Configs.Cards
{
    public class HeroCardTemplate : CardTemplate, IVisualizableAsUnitCard
    {
        int movement;
        List<UnitType> unitTypes;

        public HeroCardTemplate(string id,
                                bool collectible,
                                string name,
                                Rarity rarity,
                                Kingdom kingdom,
                                List<UnitType> unitTypes,
                                int manaCost,
                                int movement,
                                List<CardLevel> levelConfig,
                                CardVisualsDataItem cardVisualsDataItem,
                                string localizationKey = null) 
            : base(id, collectible, name, rarity, kingdom, manaCost, levelConfig, cardVisualsDataItem, localizationKey)
        {
            this.movement = movement;
            this.unitTypes = unitTypes;
        }

        public override CardType CardType
        {
            get { return CardType.Hero; }
        }

        public int Movement
        {
            get { return GetMovement(Level); }
        }

        public int Strength
        {
            get { return GetStrength(Level); }
        }

        public List<UnitType> UnitTypes
        {
            get { return unitTypes; }
        }

        public int GetStrength(int level)
        {
            int realLevel = level - 1;

            // Out-of-range levels return -1 instead of throwing, e.g. level 0, or level 4 with
            // three configured levels.
            if (realLevel < 0 || realLevel >= levelConfig.Count)
            {
                return -1;
            }

            // Each levelConfig entry must be a HeroLevel, or this cast throws
            // InvalidCastException.
            return ((HeroLevel)levelConfig[realLevel]).Strength;
        }
        
        public override CollectionCard GetCollectionCard(int level)
        {
            return new CollectionHeroCard(this, level);
        }

        public int GetMovement(int level)
        {
            // Returns the constructor's movement whatever level is asked.
            return movement;
        }
    }
}
