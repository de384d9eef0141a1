/*
 * A match card that only fixes CardType to Spell, leaving its template in the base class.
 */
using Pelsara.Mirage.Configs.Cards;

namespace Pelsara.Mirage.Client.Cards
{
    public sealed class SpellCard : Card
    {
        public SpellCard(string id, SpellCardTemplate cardTemplate, Player owner, int level) : base(id, cardTemplate, owner, level)
        {
        }

        public override CardType CardType => CardType.Spell;
    }
}
