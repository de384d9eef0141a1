/*
 * Declares the player's deck store: filled from startup data, read by id or as a list, and changed
 * by saving, removing or creating a starter deck, with optional callbacks for the outcome.
 */
using System;
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// The player's decks, kept on the server.
    /// </summary>
    public interface IDeckManager
    {
        event Action OnDeckDataChanged;
        int DeckAmount { get; }
        void Initialize(ServerStartupData startupData);
        DeckTemplate GetDeck(string deckId);
        List<DeckTemplate> GetAllDecks();
        void SaveDeck(DeckTemplate deck, Action<string> deckSavedCallback = null);
        void RemoveDeck(DeckTemplate deck);
        void CreateStarterDeck(Action<string> callback = null, Action failCallback = null);
    }
}
