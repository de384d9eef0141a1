/*
 * Spell card template whose levels supply abilities and mana cost modifiers through CardTemplate,
 * and which produces a plain CollectionCard. No localization key is passed to the base, so the
 * card id always serves as that key.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.CardVisualization;

namespace Pelsara.Mirage.Configs.Cards
{
    public class SpellCardTemplate : CardTemplate, IVisualizableAsCard
    {
        int baseManaCost;

        public SpellCardTemplate(string id,
                                 bool collectible,
                                 string name,
                                 Rarity rarity,
                                 Kingdom kingdom,
                                 int manaCost,
                                 List<CardLevel> levelConfig,
                                 CardVisualsDataItem cardVisualsDataItem)
            : base(id, collectible, name, rarity, kingdom, manaCost, levelConfig, cardVisualsDataItem)
        {
            this.baseManaCost = manaCost;
        }

        public override CardType CardType
        {
            get { return CardType.Spell; }
        }

        public override CollectionCard GetCollectionCard(int level)
        {
            return new CollectionCard(this, level);
        }
    }
}
