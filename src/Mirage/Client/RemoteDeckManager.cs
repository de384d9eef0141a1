/*
 * Caches the player's decks by id from startup data and mirrors each change to the server through
 * MultiplayerService, raising OnDeckDataChanged after every local change. SaveDeck creates a deck
 * when it has no id and waits for the server to assign one. Otherwise it updates the local copy at
 * once and sends the change. CreateStarterDeck builds a deck from the card collection, saves it,
 * and once it has an id makes it the selected deck in GameDataService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Framework.Routines;

namespace Pelsara.Mirage.Client
{
    public class RemoteDeckManager : IDeckManager
    {
        private const string STARTER_DECK_KEY = "starterdeck_name";

        private ServiceReference<GameDataService> gameData;
        private ServiceReference<MultiplayerService> multiplayerServiceReference;
        private ServiceReference<ILocalizationService> localization;
        private ServiceReference<ICardCollectionManager> collectionManager;
        private ServiceReference<GameDataService> gameDataService;
        /// <summary>
        /// The service is looked up through the reference on each access.
        /// </summary>
        private MultiplayerService multiplayerService { get { return multiplayerServiceReference.Reference; } }
        public event Action OnDeckDataChanged;

        private Dictionary<string, DeckTemplate> decksPerID = new Dictionary<string, DeckTemplate>();

        public int DeckAmount
        {
            get { return decksPerID.Count; }
        }

        public void Initialize(ServerStartupData startupData)
        {
            decksPerID.Clear();
            for (int i = 0; i < startupData.UserDecks.Count; i++)
            {
                // Decks with the same id keep the last one. The change event fires after the whole
                // list is loaded.
                decksPerID[startupData.UserDecks[i].DeckId] = startupData.UserDecks[i];
            }
            if (OnDeckDataChanged != null) { OnDeckDataChanged(); }
        }

        public DeckTemplate GetDeck(string deckId)
        {
            DeckTemplate result;
            if (!this.decksPerID.TryGetValue(deckId, out result))
            {
                return null;
            }
            return result;
        }

        public List<DeckTemplate> GetAllDecks()
        {
            return this.decksPerID.Values.ToList<DeckTemplate>();
        }

        public void SaveDeck(DeckTemplate deck, System.Action<string> deckSavedCallback = null)
        {
            if (string.IsNullOrEmpty(deck.DeckId))
            {
                this.CreateDeck(deck, deckSavedCallback);
                return;
            }
            this.UpdateDeck(deck, deckSavedCallback);
        }

        private void CreateDeck(DeckTemplate deck, System.Action<string> deckCreatedCallback = null)
        {
            Action<string> callback = null;
            // The reply handler is added before the request is sent so that the server's answer is
            // caught. It removes itself after its first call.
            callback = delegate(string deckId)
            {
                // The deck is stored under the server-assigned id. The caller's callback runs
                // before OnDeckDataChanged.
                deck.DeckId = deckId;
                this.decksPerID[deck.DeckId] = deck;
                if (deckCreatedCallback != null)
                {
                    deckCreatedCallback(deckId);
                }
                multiplayerService.GetListener<DeckCreateListener>().RemoveCallback(callback);
                if (OnDeckDataChanged != null) { OnDeckDataChanged(); }
            };
            multiplayerService.GetListener<DeckCreateListener>().AddCallback(callback);
            multiplayerService.SendDeckCreate(deck);
        }

        private void UpdateDeck(DeckTemplate deck, System.Action<string> deckUpdatedCallback = null)
        {
            // The update is applied locally and reported to the caller right away, without waiting
            // for the server to reply.
            this.decksPerID[deck.DeckId] = deck;
            multiplayerService.SendDeckUpdate(deck);
            if (deckUpdatedCallback != null)
            {
                deckUpdatedCallback(deck.DeckId);
            }
            if (OnDeckDataChanged != null) { OnDeckDataChanged(); }
        }

        public void RemoveDeck(DeckTemplate deck)
        {
            // An id that is not cached leaves the local map unchanged, but the delete is still
            // sent.
            this.decksPerID.Remove(deck.DeckId);
            multiplayerService.SendDeckDelete(deck.DeckId);
            if (OnDeckDataChanged != null) { OnDeckDataChanged(); }
        }

        public void CreateStarterDeck(Action<string> callback = null, Action failCallback = null)
        {
            DeckTemplate deck = new DeckTemplate();
            int deckSize = GeneralConfig.GetDeckSize();
            deck.Name = this.localization.Reference.GetString(STARTER_DECK_KEY, null);
            deck.Kingdom = Kingdom.Neutral;
            CollectionCard[] allCards = this.collectionManager.Reference.GetAllCards();
            // This compares the deck size against every card in the collection, before any kingdom
            // filtering. The loop can still end with fewer cards than deckSize, and that deck is
            // saved anyway.
            if (allCards.Length < deckSize)
            {
                if (failCallback != null)
                {
                    failCallback();
                }
                return;
            }
            for (int i = 0; i < allCards.Length; i++)
            {
                // Neutral cards are always taken. The first non-neutral card sets the deck's
                // kingdom, and after that non-neutral cards from other kingdoms are skipped.
                // Example with deckSize 3 and cards Neutral, Swarm, another kingdom, Neutral: the
                // deck becomes Swarm with three cards, and the third card is skipped.
                if (allCards[i].Kingdom != Kingdom.Neutral)
                {
                    if (deck.Kingdom != Kingdom.Neutral && allCards[i].Kingdom != deck.Kingdom)
                    {
                        continue;
                    }
                    deck.Kingdom = allCards[i].Kingdom;
                }
                deck.AddCard(allCards[i].CardTemplate.Id);
                if (deck.Count == deckSize)
                {
                    break;
                }
            }
            if (deck.Kingdom == Kingdom.Neutral)
            {
                // A deck made only of neutral cards is given Swarm as its kingdom.
                deck.Kingdom = Kingdom.Swarm;
            }
            // If the fresh template has no id, this takes the create path, so the new deck is
            // selected only after the server returns its id. Setting SelectedDeckID also saves it
            // to PlayerPrefs.
            this.SaveDeck(deck, delegate(string newDeckId)
            {
                this.gameDataService.Reference.SelectedDeckID = newDeckId;
                if (callback != null)
                {
                    callback(newDeckId);
                }
            });
        }
    }
}
