/*
 * Plain holder pairing a card count with a stone count.
 */
namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class ExcessCardsData
    {
        public int cardAmount;

        public int stoneAmount;
    }
}
