using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    /// <summary>
    /// What the card opening animation shows of one rewarded card.
    /// </summary>
    public class CardToRewardData
    {
        public CardVisuals CardVisuals { get; set; }
        public CardType CardType { get; set; }
        public Rarity CardRarity { get; set; }
        public Kingdom CardKingdom { get; set; }
        public bool IsNewCard { get; set; }
    }
}
