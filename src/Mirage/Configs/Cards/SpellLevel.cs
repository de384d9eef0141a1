/*
 * Spell card level passing its mana cost modifier through to CardLevel.
 */
namespace Pelsara.Mirage.Configs.Cards
{
    public class SpellLevel : CardLevel
    {
        public SpellLevel(Ability ability, int manaCostModifier) : base(ability, manaCostModifier)
        {
        }
    }
}
