/*
 * A deck in message data: id, name, kingdom number and a list of card strings.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using System.Collections.Generic;
    using Pelsara.Mirage.Configs;
    using Pelsara.Mirage.Configs.Cards;
    using Pelsara.Mirage.Configs.Decks;

    public class DeckTemplateData
	{
		public string deckId;
		public string name;
		public int kingdom;
		public List<string> cards;
    }
}
