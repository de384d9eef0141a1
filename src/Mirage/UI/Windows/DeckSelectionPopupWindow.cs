/*
 * Shows the player's decks in a grid, pads the grid with pooled placeholder tiles, and records
 * which deck is chosen. Each show rebuilds the grid through Display and then marks the stored
 * selection. Choosing a deck button writes its id to GameDataService and closes the window.
 * Placeholders are tracked in placeHolders so the next show can return them to the pool before
 * refilling.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Pooling;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Pelsara.Mirage.UI.Windows
{
    public class DeckSelectionPopupWindow: Window, IOnWindowInitialized, IOnWindowShow
    {
        [SerializeField] private LayoutGroup deckLayoutGroup;
        [SerializeField] private GameObject deckDisplayController;
        [SerializeField] private GameObject deckDisplayPlaceholder;
        [SerializeField] private TextButtonSubPrefab collectionButton;
        /// <summary>
        /// Target tile count. Placeholders fill the grid up to this many entries, and none are
        /// added once the deck count reaches it.
        /// </summary>
        [SerializeField] private int gridFields = 9;

        private readonly ServiceReference<IDeckManager> deckManager;
        private readonly ServiceReference<IGameService> gameService;
        private readonly ServiceReference<GameDataService> gameDataService;

        /// <summary>
        /// Placeholder tiles spawned by the last Display, kept so they can be despawned before the
        /// grid is rebuilt.
        /// </summary>
        private readonly List<GameObject> placeHolders = new List<GameObject>();

        public void OnWindowInitialized(Window window)
        {
            collectionButton.Instance.Button.onClick.AddListener(OnCollectionButtonClick);
        }

        private void OnCollectionButtonClick()
        {
            windowService.Reference.Open(WindowID.CollectionWindow);
        }

        public void OnWindowShow()
        {            
            // Display runs first so the deck buttons exist before SelectDeck walks the layout's
            // children. When the stored id yields no deck, nothing is marked.
            Display();
            DeckTemplate selectedDeck = deckManager.Reference.GetDeck(gameDataService.Reference.SelectedDeckID);
            if(selectedDeck != null)
            {
                SelectDeck(selectedDeck);
            }
        }

        #region private methods

        private void Display()
        {
            for (int i = placeHolders.Count - 1; i >= 0; i--)
            {
                SimplePool.Despawn(placeHolders[i]);
                placeHolders.RemoveAt(i);
            }

            List<DeckTemplate> decks = deckManager.Reference.GetAllDecks();
            deckLayoutGroup.Populate<DeckTemplate, DeckButtonVisualizer>(decks, deckDisplayController, OnDeckButtonCreated);
            // With 4 decks and gridFields of 9, this spawns 5 placeholders; with 9 or more decks
            // the loop does not run.
            for (int i = decks.Count; i < gridFields; i++)
            {
                GameObject deckDisplay = SimplePool.Spawn(deckDisplayPlaceholder);
                deckDisplay.transform.SetParent(deckLayoutGroup.transform, false);
                placeHolders.Add(deckDisplay);
            }
            RectTransform rt = GetComponent<RectTransform>();
            // Both tweens use From, so the window moves up from 5 units below its position and
            // grows from zero scale with an OutBack ease after a 0.1 second delay.
            rt.DOMove(transform.position + Vector3.up * -5, 0.35f).From();
            rt.DOScale(Vector2.zero, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f).From();
        }

        private void OnDeckButtonCreated(DeckButtonVisualizer deckButtonDisplayController)
        {
            deckButtonDisplayController.OnDeckSelectedEvent += OnDeckButtonSelected;
        }

        private void OnDeckButtonSelected(DeckTemplate deck)
        {
            SelectDeck(deck);
            windowService.Reference.Close(ID);
        }

        private void SelectDeck(DeckTemplate deck)
        {
            gameDataService.Reference.SelectedDeckID = deck.DeckId;
            // Every child carrying a DeckButtonVisualizer gets SetSelected; children without that
            // component are skipped.
            for (int i = 0; i < deckLayoutGroup.transform.childCount; i++)
            {
                DeckButtonVisualizer selectable = deckLayoutGroup.transform.GetChild(i).GetComponent<DeckButtonVisualizer>();
                if (selectable != null)
                {
                    selectable.SetSelected();
                }
            }
        }

        #endregion
    }
}
