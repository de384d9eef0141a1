/*
 * Exercises the deck manager against the server. Decks are built by Create, which saves a fixed
 * twelve-card Swarm deck and waits for the id the server hands back. Server state is read through
 * ServerDecks, which asks for fresh startup data and takes the user decks from that reply. Editor
 * tests drive the deck edit window with clicks, typing and drags, then compare the client's deck
 * objects.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>The deck editor's saves and removals through the client's deck manager, and the starter-deck grant.</summary>
    public class DeckTests
    {
        private static IDeckManager Decks => Service<IDeckManager>.Instance;

        /// <summary>The decks the server keeps, as the client reads them from a fresh startup reply.</summary>
        private static List<DeckTemplate> ServerDecks() =>
            GameSession.Reply<StartupDataListener, ServerStartupData>(service => service.RequestStartupData()).UserDecks;

        /// <summary>
        /// Null when the server no longer lists the id, which the removal test relies on.
        /// </summary>
        private static DeckTemplate ServerDeck(string deckId) => ServerDecks().FirstOrDefault(d => d.DeckId == deckId);

        /// <summary>
        /// Every test deck starts from these twelve cards, so counts below are 12, or 11 after b201
        /// is taken out.
        /// </summary>
        private static string Create(string name)
        {
            var deck = new DeckTemplate { Name = name, Kingdom = Kingdom.Swarm };
            foreach (string card in new[] { "u001", "u002", "u003", "u004", "s001", "s002", "b001", "h001", "u201", "u202", "s201", "b201" })
            {
                deck.AddCard(card);
            }
            string created = null;
            // The callback receives the id the server gives the new deck; the wait's result is not
            // checked, so null is returned if the id never arrives.
            Decks.SaveDeck(deck, id => created = id);
            GameSession.RunUntil(() => created != null);
            return created;
        }

        [Fact]
        public void NewDeckIsKeptUnderTheIdTheServerGives()
        {
            GameSession.Ready();
            int before = Decks.DeckAmount;

            string id = Create("Rats");

            Assert.NotNull(id);
            Assert.Equal("Rats", Decks.GetDeck(id).Name);
            Assert.Equal(before + 1, Decks.DeckAmount);
            // Twelve because Create adds twelve card ids and the server stores them all.
            Assert.Equal(12, ServerDeck(id).Count);
        }

        [Fact]
        public void ChangedDeckIsSavedOnTheServer()
        {
            GameSession.Ready();
            DeckTemplate deck = Decks.GetDeck(Create("Toads"));
            deck.Name = "Marsh";
            deck.RemoveCard("b201");

            // Saved without a callback; ServerDeck then reads a fresh startup reply, so the check
            // below sees the name and the 11 cards the server holds.
            Decks.SaveDeck(deck);

            DeckTemplate saved = ServerDeck(deck.DeckId);
            Assert.Equal("Marsh", saved.Name);
            Assert.Equal(11, saved.Count);
            Assert.DoesNotContain("b201", saved.CardIds);
        }

        [Fact]
        public void CollectionCardPulledOntoTheDecksSideJoinsADeckWithRoom()
        {
            GameSession.MenuUsable();
            DeckTemplate deck = Decks.GetDeck(Create("Moles"));
            deck.RemoveCard("b201");
            DeckEditWindow.Show(deck);
            DeckEditCollectionCard card = null;
            // Waits for a collection card the deck lacks, so that dropping it changes the deck's
            // contents.
            Assert.True(GameSession.RunUntil(() => (card = Object.FindObjectsOfType<DeckEditCollectionCard>().FirstOrDefault(c => c.Item != null && !deck.CardIds.Contains(c.Item.CardId))) != null));
            string added = card.Item.CardId;

            // On desktop the deck lies on the screen's right side; the card is pulled down out of the page first.
            GameObject visuals = card.GetComponentInChildren<CardVisuals>().gameObject;
            // Three points: from the card, 100 pixels down, then to 90 percent of the screen's
            // width at mid-height.
            Assert.True(GameSession.Drag(visuals, PlayerInput.ScreenPosition(visuals) + Vector2.down * 100f, new Vector2(Screen.width * 0.9f, Screen.height / 2f)));

            Assert.True(GameSession.RunUntil(() => deck.CardIds.Contains(added)));
            Assert.Equal(12, deck.Count);
        }

        [Fact]
        public void RemovedDeckIsGoneFromClientAndServer()
        {
            GameSession.Ready();
            DeckTemplate deck = Decks.GetDeck(Create("Doomed"));

            Decks.RemoveDeck(deck);

            Assert.Null(Decks.GetDeck(deck.DeckId));
            Assert.Null(ServerDeck(deck.DeckId));
        }

        [Fact]
        public void DiscardedEditKeepsTheDeckName()
        {
            GameSession.MenuUsable();
            DeckTemplate renamed = Decks.GetDeck(Create("Owls")), other = Decks.GetDeck(Create("Bats"));
            const string editor = GameSession.Windows + "DeckEditWindow/";
            // True while the deck edit window has focus; used to wait for each Show to take
            // effect.
            bool Editing() => Service<IWindowService>.Instance.FocussedWindow?.ID == WindowID.DeckEditWindow;

            // One deck renamed and saved in the deck editor, then another left with a card short, which the player discards.
            DeckEditWindow.Show(renamed);
            Assert.True(GameSession.RunUntil(() => Editing() && GameSession.Type(editor + "nameField", "Night Owls")));
            Assert.True(GameSession.Click(editor + "selectDeckButton"));
            Assert.True(GameSession.RunUntil(() => Service<IWindowService>.Instance.FocussedWindow?.ID == WindowID.DeckManagementWindow));
            DeckEditWindow.Show(other);
            Assert.True(GameSession.RunUntil(Editing));
            other.RemoveCard("b201");
            Assert.True(GameSession.Click(editor + "selectDeckButton"));
            Assert.True(GameSession.ConfirmPopup());

            Assert.Equal("Night Owls", ServerDeck(renamed.DeckId).Name);
            // Discarding undoes the card removal made on this same object, so the count returns to
            // twelve and the name stays unchanged.
            Assert.Equal("Bats", other.Name);
            Assert.Equal(12, other.Count);
        }

        [Fact]
        public void GrantedDecksBringBackARemovedStarterDeck()
        {
            GameSession.Ready();
            // Takes a starter deck other than the selected one, so removing it does not touch the
            // deck the player has chosen.
            DeckTemplate starter = Decks.GetAllDecks().First(d => d.Name.EndsWith("Starter") && d.DeckId != Service<GameDataService>.Instance.SelectedDeckID);
            Decks.RemoveDeck(starter);

            UserDataUpdate update = GameSession.Reply<ReceiveCardsListener, UserDataUpdate>(service => service.SendGrantDecks());

            Assert.NotNull(update);
            // Single means the grant brings back exactly one deck of that name, not none and not a
            // duplicate.
            Assert.Single(ServerDecks(), d => d.Name == starter.Name);
        }
    }
}
