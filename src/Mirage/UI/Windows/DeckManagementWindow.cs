/*
 * Lists the player's decks as buttons in a grid, followed by a create button and placeholders that
 * pad the grid to gridFields cells. Picking a deck stores its id as the selected deck and opens
 * the editor on it, and back reopens the editor on the stored selected deck. While shown, the grid
 * rebuilds whenever IDeckManager reports a deck data change.
 */
using System.Collections.Generic;
using TMPro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Graphics;
using Pelsara.Pooling;

namespace Pelsara.Mirage.UI.Windows
{
  public class DeckManagementWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnWindowHide, IOnBackButtonPressed
  {
    [SerializeField] private LayoutGroup deckLayoutGroup = null;
    [SerializeField] private GameObject deckDisplayController = null;
    [SerializeField] private GameObject deckDisplayPlaceholder = null;
    [SerializeField] private TextButtonSubPrefab backButton = null;
    [SerializeField] private Button createDeckButton = null;

    private readonly ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();
    private readonly ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
    private readonly ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();

    [SerializeField] private int gridFields = 9;
    
    /// <summary>
    /// Placeholders spawned by the last Display, despawned to the pool at the start of the next
    /// one.
    /// </summary>
    private List<GameObject> placeHolders = new List<GameObject>();
    
    public void OnWindowInitialized(Window window)
    {
      backButton.Instance.Button.onClick.AddListener(OnBackButtonClicked);
      createDeckButton.onClick.AddListener(OnCreateDeckButtonClicked);
    }

    private void OnBackButtonClicked()
    {
      DeckEditWindow.Show(deckManager.Reference.GetDeck(gameDataService.Reference.SelectedDeckID));
    }

    private void OnCreateDeckButtonClicked()
    {
      windowService.Reference.Open(WindowID.DeckCreationWindow);
    }

    public void OnWindowShow()
    {
      Display();
      // Subscribed here and removed in OnWindowHide, so a hidden window doesn't rebuild and
      // showing it again doesn't add a second handler.
      deckManager.Reference.OnDeckDataChanged += Display;
    }

    private void Display()
    {
      List<DeckTemplate> decks = deckManager.Reference.GetAllDecks();
      for (int i = placeHolders.Count - 1; i >= 0; i--)
      {
        SimplePool.Despawn(placeHolders[i]);
        placeHolders.RemoveAt(i);
      }
      deckLayoutGroup.Populate<DeckTemplate, DeckButtonVisualizer>(decks, deckDisplayController, OnDeckButtonCreated, true);
      createDeckButton.transform.SetAsLastSibling();
      // Starts at decks.Count + 1 to leave a cell for the create button: with 3 decks and
      // gridFields 9 it adds 5 placeholders, and 3 + 1 + 5 = 9.
      for (int i = decks.Count + 1; i < gridFields; i++)
      {
        GameObject p = SimplePool.Spawn(deckDisplayPlaceholder);
        p.transform.SetParent(deckLayoutGroup.transform, false);
        placeHolders.Add(p);
      }
      // The create button hides once there are 9 decks; at that count, with gridFields 9, the loop
      // above adds no placeholders.
      createDeckButton.gameObject.SetActive(decks.Count < 9);
    }

    private void OnDeckButtonCreated(DeckButtonVisualizer deckButtonDisplayController)
    {
      deckButtonDisplayController.OnDeckSelectedEvent += OnDeckButtonSelected;
    }

    private void OnDeckButtonSelected(DeckTemplate deck)
    {
      SelectDeck(deck);
      DeckEditWindow.Show(deck);
    }
    
    /// <summary>
    /// The stored id is read again by this window's back button and by the editor when it opens
    /// without a deck.
    /// </summary>
    private void SelectDeck(DeckTemplate deck)
    {
      gameDataService.Reference.SelectedDeckID = deck.DeckId;
    }

    public void OnWindowHide()
    {
      deckManager.Reference.OnDeckDataChanged -= Display;
    }
    
    /// <summary>
    /// The back button runs the same handler as the on-screen back button.
    /// </summary>
    public void OnBackButtonPressed()
    {
      backButton.Instance.Button.onClick.Invoke();
    }
  }
}
