/*
 * Editable deck made of card ids plus an id, a name and a kingdom. Cards keep insertion order and
 * may repeat.
 */
using System;
using System.Collections.Generic;

namespace Pelsara.Mirage.Configs.Decks
{
    public class DeckTemplate
    {
        string deckId;
        /// <summary>
        /// Defaults to the first 20 hex characters of a new GUID with dashes removed, so each new
        /// deck starts with a random name.
        /// </summary>
        string name = Guid.NewGuid().ToString().Replace("-", string.Empty).Substring(0, 20);
        Kingdom kingdom;
        List<string> cardIds = new List<string>();

        public DeckTemplate()
        {
        }

        public string DeckId
        {
            get { return deckId; }
            set { deckId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Kingdom Kingdom
        {
            get { return kingdom; }
            set { kingdom = value; }
        }

        /// <summary>
        /// Returns the live list, so callers can modify the deck through it directly.
        /// </summary>
        public List<string> CardIds
        {
            get { return cardIds; }
        }

        public int Count
        {
            get { return cardIds.Count; }
        }

        public void AddCard(string cardId)
        {
            cardIds.Add(cardId);
        }

        public void RemoveCard(string cardId)
        {
            // List.Remove drops only the first matching id and ignores ids that are not present.
            cardIds.Remove(cardId);
        }
    }
}
