using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Collection;
using Promises;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>Unlocking, fusing and converting cards through the client's multiplayer service, as the collection screens do.</summary>
    public class CardTests
    {
        private static ICardCollectionManager Collection => Service<ICardCollectionManager>.Instance;
        private static IResourceService Resources => Service<IResourceService>.Instance;

        [Fact]
        public void UnlockedCardJoinsTheCollectionForItsWildcards()
        {
            GameSession.Ready();
            // A legendary needs 50 wildcards; the cheat the client offers tops them up.
            GameSession.Reply<ReceiveResourcesListener, UserDataUpdate>(service => service.SendCheatMessage(new MessageSendGetResources("wildcard", 50)));
            int wildcards = Resources.GetAmount("wildcard");
            Assert.False(Collection.Contains("h101"));

            UserDataUpdate update = GameSession.Reply<CardUnlockedListener, UserDataUpdate>(service => service.SendUnlockCard("h101"));

            Assert.NotNull(update);
            Assert.True(Collection.Contains("h101"));
            Assert.Equal(wildcards - 50, Resources.GetAmount("wildcard"));
        }

        [Fact]
        public void FusedCardGoesUpALevelForItsGold()
        {
            GameSession.MenuUsable();
            // The Archer starts at level 1 with the 2 copies that level needs (a daily offer may have added one); the fusion costs 20 gold.
            int gold = Resources.GetAmount("soft"), copies = Collection.GetCard("u002").CurrentExperience;
            IPromise fused = Service<MultiplayerService>.Instance.ListenOnce<CardFusedListener>();

            // The card's info window offers the upgrade; its cost popup confirms it.
            CardInfoWindow.Show(Collection.GetCard("u002"));
            Assert.True(GameSession.RunUntil(() => Service<IWindowService>.Instance.GetWindow<CardInfoWindow>().State == WindowState.Shown));
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "CardInfoWindow/UpgradeCardActionGUI/actionButton")));
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "CardInfoWindow/UpgradeCardActionGUI/popupCardActionCostGUI/actionButton")));

            Assert.Equal(PromiseState.Resolved, GameSession.Settle(fused));
            Assert.Equal(2, Collection.GetCard("u002").Level);
            Assert.Equal(copies - 2, Collection.GetCard("u002").CurrentExperience);
            Assert.Equal(gold - 20, Resources.GetAmount("soft"));
            // Once the fuse animation has played, the window shows level 2: its copies bar and the carousel around it, up to level 3.
            string info = GameSession.Windows + "CardInfoWindow/";
            Assert.True(GameSession.RunUntil(() => GameSession.Find(info + "backButton/prefab(Clone)/button")?.GetComponent<UnityEngine.UI.Button>().IsInteractable() == true));
            Assert.Equal((copies - 2) + "/4", GameSession.Find(info + "UpgradeCardActionGUI/fuseBarText").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal("Level 3", GameSession.Find(info + "cardsCarousel/cardsRoot/CardInfoCardVisualizer(Clone)#2/card/CardVisuals(Clone)/face/level/text").GetComponent<TMPro.TMP_Text>().text);
        }

        [Fact]
        public void CollectionWindowOpensOnEveryKingdomsCards()
        {
            GameSession.Ready();
            IWindow window = Service<IWindowService>.Instance.GetWindow(WindowID.CollectionWindow);
            CollectionPanel panel = ((Component)window).GetComponentInChildren<CollectionPanel>(true);

            // The first filter, "None", shows the cards of all kingdoms.
            Service<IWindowService>.Instance.Open(window);

            CollectionCardVisualizer[] shown = null;
            Assert.True(GameSession.RunUntil(() => (shown = panel.GetComponentsInChildren<CollectionCardVisualizer>()).Length > 0));
            Assert.True(shown.Select(card => card.Item.Kingdom).Distinct().Count() > 1);
            // The player's own cards show their art untinted.
            Assert.All(panel.GetComponentsInChildren<CardVisualsArtDisplay>(), art => Assert.Equal(Color.white, art.transform.Find("cardArtImage").GetComponent<Image>().color));
        }

        private const string DeckEditorCards = GameSession.Windows + "DeckEditWindow/cardsPanel/";

        /// <summary>The card visuals at the place on the deck editor's collection page.</summary>
        private static string DeckEditorCard(int place) => DeckEditorCards + "cardsRoot/DeckEditCollectionCard(Clone)#" + place + "/card/CardVisuals(Clone)";

        /// <summary>The menu's deck button opens the deck editor on the collection's first page (12 of the player's 16 cards).</summary>
        private static void OpenDeckEditor()
        {
            GameSession.MenuUsable();
            Assert.True(GameSession.Click(GameSession.Windows + "MainMenuWindow/deckButton/prefab(Clone)/button"));
            Assert.True(GameSession.RunUntil(() => GameSession.Find(DeckEditorCard(11)) != null));
        }

        private static string[] DeckEditorPage() => GameSession.Find(DeckEditorCards + "cardsRoot").GetComponentsInChildren<DeckEditCollectionCard>().Select(card => card.Item?.CardId).ToArray();

        [Fact]
        public void RightClickOnADeckEditorCardOpensItsInfoWhichTheBackKeyCloses()
        {
            OpenDeckEditor();
            CardInfoWindow info = Service<IWindowService>.Instance.GetWindow<CardInfoWindow>();

            // On desktop the right button opens the card's info; Escape reaches the top window's back handler.
            GameSession.Click(DeckEditorCard(0), PointerEventData.InputButton.Right);
            Assert.True(GameSession.RunUntil(() => info.State == WindowState.Shown));
            GameSession.Press(KeyCode.Escape);
            Assert.True(GameSession.RunUntil(() => info.State != WindowState.Shown));
        }

        [Fact]
        public void SwipeToTheLeftOnTheDeckEditorsCollectionTurnsToTheNextPage()
        {
            OpenDeckEditor();
            var turns = new List<int>();
            GameSession.Find(DeckEditorCards + "pageSwipe").GetComponent<PageSwipe>().OnSelectedPageChanged += (from, to) => turns.Add(to);

            // From the page's middle to the card 300 pixels to its left.
            Assert.True(GameSession.Drag(GameSession.Find(DeckEditorCards + "pageSwipe/backgroundDragListener"), DeckEditorCard(4)));
            Assert.Equal(1, turns.First());
        }

        [Fact]
        public void SortChosenInTheDeckEditorsDropdownOrdersTheCardsAgain()
        {
            OpenDeckEditor();
            string[] byCost = DeckEditorPage();

            PlayerInput.Choose(GameSession.Find(DeckEditorCards + "sortDropdown/prefab(Clone)"), "Name");

            Assert.True(GameSession.RunUntil(() => !DeckEditorPage().SequenceEqual(byCost)));
            string[] byName = DeckEditorPage();

            // Opened again, the editor still names the sort its cards are in.
            GameSession.Press(KeyCode.Escape);
            OpenDeckEditor();
            Assert.Equal("Name", GameSession.Find(DeckEditorCards + "sortDropdown/prefab(Clone)").GetComponent<TMPro.TMP_Dropdown>().captionText.text);
            Assert.Equal(byName, DeckEditorPage());
        }

        [Fact]
        public void CollectionIsPagedByItsArrowsAndLeftByTheBackKey()
        {
            GameSession.MenuUsable();
            const string collection = GameSession.Windows + "CollectionWindow/";
            Assert.True(GameSession.Click(GameSession.Windows + "MainMenuWindow/deckButton/prefab(Clone)/button"));
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "DeckEditWindow/collectionButton/prefab(Clone)/button")));
            CardCollectionPanel panel = null;
            Assert.True(GameSession.RunUntil(() => (panel = GameSession.Find(collection + "collectionPanel")?.GetComponent<CardCollectionPanel>())?.PagesCount > 1));

            // A page turns once its swipe has played.
            Arrow(collection + "collectionPanel/nextPage");
            Assert.True(GameSession.RunUntil(() => panel.CurrentPage == 1));
            Arrow(collection + "collectionPanel/previousPage");
            Assert.True(GameSession.RunUntil(() => panel.CurrentPage == 0));

            GameSession.Press(KeyCode.Escape);
            Assert.True(GameSession.RunUntil(() => GameSession.Find(collection) == null && GameSession.Find(GameSession.Windows + "DeckEditWindow") != null));
        }

        private static void Arrow(string path) => GameSession.Find(path).GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData(EventSystem.current));

        [Fact]
        public void CopiesOfTopLevelCardsConvertIntoWildcards()
        {
            GameSession.MenuUsable();
            // The Pikeman, a rare, starts at the top level; each spare copy gives 2 wildcards.
            int wildcards = Resources.GetAmount("wildcard");
            int copies = Collection.GetCard("u003").CurrentExperience;
            Assert.True(copies > 0);

            // The collection's convert button shows while such copies are held; its popup asks the server.
            Service<IWindowService>.Instance.Open(WindowID.CollectionWindow);
            Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "CollectionWindow/ConvertCardsButton/button")));
            UserDataUpdate update = GameSession.Reply<CardsConvertedListener, UserDataUpdate>(service =>
                Assert.True(GameSession.RunUntil(() => GameSession.Click(GameSession.Windows + "ConvertCardsPopup/confirmButton/prefab(Clone)/button"))));
            GameSession.RewardsSeen();

            Assert.NotNull(update);
            Assert.Equal(wildcards + 2 * copies, Resources.GetAmount("wildcard"));
            Assert.Equal(0, Collection.GetCard("u003").CurrentExperience);
        }
    }
}
