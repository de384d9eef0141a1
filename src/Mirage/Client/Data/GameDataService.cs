/*
 * Holds the chosen game type and the player's selected deck id. The selected deck is saved in
 * PlayerPrefs and checked against the deck manager each time it is read. A stale or missing choice
 * falls back to the saved value and then to the first available deck.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using System.Collections.Generic;

using UnityEngine;

namespace Pelsara.Mirage.Client.Data
{
    public class GameDataService
    {
        private ServiceReference<IDeckManager> deckManager;

        const string LAST_SELECTED_DECK_KEY = "MIRAGE_LAST_SELECTED_DECK_ID";
        public const string NO_DECK_ID = "no-deck";

        private string selectedDeckId = NO_DECK_ID;
        private GameType gameType;

        public GameType GameType
        {
            get { return this.gameType; }
            set { this.gameType = value; }
        }

        public string SelectedDeckID
        {
            // Fallback order: the cached id if the deck manager still has that deck, then the
            // PlayerPrefs value if that deck exists, then the first deck from GetAllDecks. With no
            // decks at all, it returns whatever PlayerPrefs held, or NO_DECK_ID if nothing was
            // stored.
            get
            {
                // current deck is valid (not NO_DECK_ID and in deckmanager)
                if(selectedDeckId != NO_DECK_ID && deckManager.Reference.GetDeck(selectedDeckId) != null)
                {
                    return selectedDeckId;
                }

                selectedDeckId = PlayerPrefs.GetString(LAST_SELECTED_DECK_KEY, NO_DECK_ID);

                // previous stored deck is valid (not NO_DECK_ID and in deckmanager)
                if (selectedDeckId != NO_DECK_ID && deckManager.Reference.GetDeck(selectedDeckId) != null)
                {
                    return selectedDeckId;
                }

                List<DeckTemplate> decks = deckManager.Reference.GetAllDecks();
                // Select the first deck if any exist.
                if (decks.Count > 0)
                {
                    // The choice goes through the setter, so the fallback deck is also written to
                    // PlayerPrefs and becomes the saved choice next time.
                    SelectedDeckID = decks[0].DeckId;
                }

                return selectedDeckId;
            }
            set
            {
                // Any value is stored without checking, including NO_DECK_ID or an id the deck
                // manager does not know.
                PlayerPrefs.SetString(LAST_SELECTED_DECK_KEY, value);
                selectedDeckId = value;
            }
        }
    }
}
