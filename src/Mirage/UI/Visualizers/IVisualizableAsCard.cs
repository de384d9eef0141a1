using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.CardVisualization;

namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// What a card visual needs to show anything as a card: templates, collection cards, cards in
	/// a match and the pieces on the board.
	/// </summary>
	public interface IVisualizableAsCard : ICardName, ICardKingdom
	{
		string CardId { get; }
		CardType CardType { get; }
		Rarity Rarity { get; }
		int ManaCost { get; }
		int Level { get; }
		Ability Ability { get; }
		CardVisualsDataItem Visuals { get; }
	}
}
