/*
 * Unit card level data carrying a strength value, with its mana cost modifier left at CardLevel's
 * default of 0.
 */
namespace Pelsara.Mirage.Configs.Cards
{
    public class UnitLevel : CardLevel
    {
        int strength;

        public UnitLevel(Ability ability, int strength) : base(ability)
        {
            this.strength = strength;
        }

        public int Strength
        {
            get { return strength; }
        }
    }
}
