/*
 * Hero card level data carrying a strength value, with its mana cost modifier fixed at 0.
 */
namespace Pelsara.Mirage.Configs.Cards
{
    public class HeroLevel : CardLevel
    {
        int strength;

        public HeroLevel(Ability ability, int strength) : base(ability, 0)
        {
            this.strength = strength;
        }

        public int Strength
        {
            get { return strength; }
        }
    }
}
