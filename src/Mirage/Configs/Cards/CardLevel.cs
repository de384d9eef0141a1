/*
 * Base data for one level of a card: the ability at that level and a mana cost modifier that
 * CardTemplate subtracts from the card's base cost.
 */
namespace Pelsara.Mirage.Configs.Cards
{

    public abstract class CardLevel
    {

        Ability ability;
        int manaCostModifier;

        public CardLevel(Ability ability, int manaCostModifier = 0)
        {
            this.ability = ability;
            this.manaCostModifier = manaCostModifier;
        }

        public Ability Ability
        {
            get { return ability; }
        }

        public int ManaCostModifier
        {
            get { return manaCostModifier; }
        }
    }
}
