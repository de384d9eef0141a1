/*
 * Drives the deck editor, where cards move between the collection panel and the construct-deck
 * panel of the selected DeckTemplate by clicking or dragging, and the deck name can be edited.
 * Show or OnWindowShow pick the deck and take a snapshot of its card ids. Each button exit runs
 * through SaveAndSwitchWindow, which compares against that snapshot. It saves through IDeckManager
 * only when the deck holds exactly the configured deck size, and otherwise offers to revert.
 * Collection cards start drags on the drag pointer, which reports drag and drop back here, and
 * PointerOverCollection splits the screen into the two drop zones.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Pooling;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
  public class DeckEditWindow : Window, IOnWindowShow, IOnWindowHide, IOnWindowInitialized, IOnWindowFocus, IOnBackButtonPressed
  {
    [SerializeField] private Collection.DeckEditCollectionPanel cardsPanel = null;
    [SerializeField] private Collection.ConstructDeckPanel constructDeckPanel = null;
    [SerializeField] private Gameplay.DeckEditDragPointer pointer = null;
    [SerializeField] private Gameplay.DeckEditHighlight collectionDropHighLight = null;
    [SerializeField] private Gameplay.DeckEditHighlight deckDropHighLight = null;
    [SerializeField] private TextButtonSubPrefab cancelButton = null;
    [SerializeField] private Button selectDeckButton = null;
    [SerializeField] private Button createDeckButton = null;
    [SerializeField] private TextButtonSubPrefab collectionButton = null;
    [SerializeField] private TMP_InputField nameField = null;
    [SerializeField] private AudioGroup dropConfirmAudio = null;
    [SerializeField] private AudioGroup dropFailedAudio = null;
    private readonly ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
    private readonly ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();
    private readonly ServiceReference<GameDataService> gameData = new ServiceReference<GameDataService>();
    private readonly ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
    private readonly ServiceReference<PlatformService> platformService = new ServiceReference<PlatformService>();
    
    [SerializeField] private float deckCollectionBorder = 0.4f;
    [SerializeField] private float deckCollectionBorderVertical = 0.2f;
    
    /// <summary>
    /// Null means OnWindowShow loads the deck again from the stored SelectedDeckID; a finished save
    /// sets it back to null.
    /// </summary>
    private DeckTemplate selectedDeck = null;
    /// <summary>
    /// Name the deck had before the latest accepted rename; empty means no rename since the deck
    /// was opened. Each rename overwrites it, so renaming A to B and then to C leaves B here, and a
    /// revert restores B.
    /// </summary>
    private string oldDeckName = String.Empty;

    [SerializeField] private GameObject saveOverlay = null;

    /// <summary>
    /// Copy of the deck's card ids taken when the deck is opened; DeckChanged compares against it
    /// and the revert branch of SaveAndSwitchWindow copies it back into the deck.
    /// </summary>
    private List<string> cardIdsForChangeCheck;

    private Canvas rootCanvas;

    public Collection.DeckEditCollectionPanel CardsPanel
    {
      get { return cardsPanel; }
    }

    public Gameplay.DeckEditDragPointer Pointer
    {
      get { return pointer; }
    }

    public DeckTemplate SelectedDeck
    {
      get { return selectedDeck; }
    }
    
    /// <summary>
    /// True at or above the configured deck size; OnCardDrop uses it to refuse a new card.
    /// </summary>
    public bool IsFull
    {
      get { return selectedDeck.Count >= GeneralConfig.GetDeckSize(); }
    }

    public enum Directions
    {
      Horizontal,
      Vertical
    }
    
    /// <summary>
    /// Refuses to open on top of an editor that already has focus. The collection panel is reset
    /// only when a different deck is passed, while the change snapshot and the rename marker are
    /// renewed for the passed deck every time.
    /// </summary>
    public static void Show(DeckTemplate deckTemplate)
    {
      ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

      IWindowService service = windowService.Reference;
      if (service.FocussedWindow.ID == WindowID.DeckEditWindow)
      {
        Debug.LogError("DeckEditWindow attempting to open itself twice");
        return;
      }
      
      DeckEditWindow window = service.GetWindow<DeckEditWindow>();
      IWindow previousWindow = service.FocussedWindow;
      if (previousWindow.ID == WindowID.MainMenuWindow)
      {
        window.SaveAndSwitchWindow(previousWindow.ID);
      }

      if (window.selectedDeck != deckTemplate)
      {
        window.cardsPanel.Reset();
      }
      
      window.selectedDeck = deckTemplate;
      window.cardIdsForChangeCheck = new List<string>(deckTemplate.CardIds);
      window.oldDeckName = String.Empty;
      window.Open();
    }

    public void OnWindowInitialized(Window window)
    {
      constructDeckPanel.Initialize(this);
      cancelButton.Instance.Button.onClick.AddListener(OnCancelButtonClicked);
      collectionButton.Instance.Button.onClick.AddListener(OnCollectionClicked);
      selectDeckButton.onClick.AddListener(OnSelectDeckButtonClicked);
      createDeckButton.onClick.AddListener(OnCreateDeckButtonClicked);
      nameField.onEndEdit.AddListener(UpdateDeckName);
      cardsPanel.OnCardDisplayCreatedEvent += OnCardDisplayCreatedEvent;
      cardsPanel.OnCardDisplayRemovedEvent += OnCardDisplayRemoveEvent;
      pointer.OnCardDrag += OnCardDrag;
      pointer.OnCardDragEnd += OnCardDrop;

      rootCanvas = GetComponentInParent<Canvas>();
      rootCanvas = rootCanvas.rootCanvas;
    }

    public void OnWindowShow()
    {
      // Reached when the window opens without Show or after a save cleared selectedDeck; the id
      // "no-deck" sends the user to deck management instead of loading a deck.
      if (selectedDeck == null)
      {
        string lastDeckId = gameData.Reference.SelectedDeckID;
        if (lastDeckId == "no-deck")
        {
          windowService.Reference.Open(WindowID.DeckManagementWindow);
          return;
        }
        
        selectedDeck = deckManager.Reference.GetDeck(lastDeckId);
        cardIdsForChangeCheck = new List<string>(selectedDeck.CardIds);
        oldDeckName = String.Empty;
      }

      nameField.text = selectedDeck.Name;

      // Selection is offered unless the selected deck is the only one. With one deck that is the
      // one being edited, allowSelection is false and the create button takes its place.
      bool allowSelection = deckManager.Reference.DeckAmount > 1 || deckManager.Reference.GetAllDecks()[0] != selectedDeck;
      selectDeckButton.gameObject.SetActive(allowSelection);
      createDeckButton.gameObject.SetActive(!allowSelection);

      cardsPanel.Kingdom = selectedDeck.Kingdom;
      constructDeckPanel.Display(selectedDeck);
      saveOverlay.SetActive(false);
    }
    
    /// <summary>
    /// An unchanged deck switches at once. A changed deck whose card count is not exactly the deck
    /// size can't be saved: confirming the popup restores the snapshot cards and, if a rename was
    /// recorded, the previous name before leaving, while cancelling reopens this window. Otherwise
    /// the save overlay is shown while IDeckManager saves, and the switch happens in the save
    /// callback.
    /// </summary>
    private void SaveAndSwitchWindow(WindowID to)
    {
      if (!DeckChanged())
      {
        windowService.Reference.Open(to);
        return;
      }
      
      if (selectedDeck.Count != GeneralConfig.GetDeckSize())
      {
        InfoPopupWindow.ShowConfirmOrCancel("Unable to save", localization.Reference.GetString("editdeck_cantsave"),
          () =>
          {
            selectedDeck.CardIds.Clear();
            selectedDeck.CardIds.AddRange(cardIdsForChangeCheck);
            if (!String.IsNullOrEmpty(oldDeckName))
            {
              selectedDeck.Name = oldDeckName;
            }
            windowService.Reference.Open(to);
          },
          () =>
          {
            windowService.Reference.Open(this);
          });
        return;
      }
      
      saveOverlay.SetActive(true);
      deckManager.Reference.SaveDeck(selectedDeck,
        id =>
        {
          // The saved id becomes the selected deck id, and clearing selectedDeck makes the next
          // OnWindowShow load the deck fresh from that id.
          gameData.Reference.SelectedDeckID = id;
          windowService.Reference.Open(to);
          selectedDeck = null;
        });
    }

    private void OnSelectDeckButtonClicked()
    {
      SaveAndSwitchWindow(WindowID.DeckManagementWindow);
    }

    private void OnCreateDeckButtonClicked()
    {
      SaveAndSwitchWindow(WindowID.DeckCreationWindow);
    }

    private void OnCollectionClicked()
    {
      windowService.Reference.Open(WindowID.CollectionWindow);
    }

    /// <summary>
    /// Runs when editing of the name field ends. An empty or unchanged entry puts the current name
    /// back into the field and leaves the deck and oldDeckName as they are.
    /// </summary>
    private void UpdateDeckName(string name)
    {
      if (name == selectedDeck.Name || String.IsNullOrEmpty(name))
      {
        nameField.text = selectedDeck.Name;
        return;
      }
      
      oldDeckName = selectedDeck.Name;
      selectedDeck.Name = nameField.text;
    }

    private void RemoveDeck()
    {
      deckManager.Reference.RemoveDeck(selectedDeck);
      windowService.Reference.Open(WindowID.DeckManagementWindow);
    }

    /// <summary>
    /// Pairs with OnCardDisplayRemoveEvent, which detaches the same handlers, so a display that is
    /// created again doesn't raise them twice.
    /// </summary>
    private void OnCardDisplayCreatedEvent(DeckEditCollectionCard deckCollectionCard)
    {
      deckCollectionCard.SetDeck(selectedDeck);
      deckCollectionCard.OnCardClickedEvent += OnCollectionCardClicked;
      deckCollectionCard.OnBeginDragEvent += OnCollectionCardDrag;
    }

    /// <summary>
    /// On desktop a left click adds the card unless the deck is full or the card's Id is already in
    /// it, and a right click opens card info. On other platforms any click opens card info.
    /// </summary>
    private void OnCollectionCardClicked(CardVisuals cardVisuals, CollectionCard collectionCard, PointerEventData eventData)
    {
      if (platformService.Reference.IsDesktop)
      {
        switch (eventData.button)
        {
          case PointerEventData.InputButton.Left:
            if (selectedDeck.Count >= GeneralConfig.GetDeckSize())
            {
              return;
            }

            if (selectedDeck.CardIds.Contains(collectionCard.Id))
            {
              return;
            }

            AddCardToDeck(collectionCard.CardId);
            DeckEditCollectionCard collectionCardVisualizer = cardsPanel.GetVisualizer(collectionCard);
            if (collectionCardVisualizer != null)
            {
              collectionCardVisualizer.SetInDeckVisuals();
            }
            break;
          case PointerEventData.InputButton.Right:
            CardInfoWindow.Show(collectionCard);
            break;
          case PointerEventData.InputButton.Middle:
            break;
          default:
            break;
        }
      }
      else
      {
        CardInfoWindow.Show(collectionCard);
      }
    }
    
    private void OnCardDisplayRemoveEvent(DeckEditCollectionCard deckCollectionCard)
    {
      deckCollectionCard.OnCardClickedEvent -= OnCollectionCardClicked;
      deckCollectionCard.OnBeginDragEvent -= OnCollectionCardDrag;
    }

    private void OnCollectionCardDrag(CardVisuals visuals, PointerEventData eventData)
    {
      // Only pointer ids -1, 0 and 1 start a drag; in Unity's input module these are the left
      // mouse button and the first two touches.
      if( Math.Abs(eventData.pointerId) > 1 )
        return;
      // The drag works on a copy so the collection display stays in place; pointing pointerDrag at
      // the copy hands the rest of the drag events to it.
      CardVisuals copy = visuals.Duplicate();
      eventData.pointerDrag = copy.gameObject;
      pointer.StartDrag(copy, eventData);
    }

    private void OnCardDrag(PointerEventData eventData, CardVisuals visuals)
    {
      if( Math.Abs(eventData.pointerId) > 1 )
        return;
      // Lights up whichever drop zone the pointer is currently in.
      if (PointerOverCollection(eventData))
      {
        collectionDropHighLight.Enable();
        deckDropHighLight.Disable();
      }
      else
      {
        collectionDropHighLight.Disable();
        deckDropHighLight.Enable();
      }
    }

    /// <summary>
    /// A card whose template id is already in the deck is removed when dropped on the collection
    /// and sent back to the deck otherwise. A card not yet in the deck is added only when dropped
    /// on the deck side while the deck isn't full, and otherwise goes back to the collection. Both
    /// highlights are cleared in every case.
    /// </summary>
    private void OnCardDrop(PointerEventData eventData, CardVisuals visuals)
    {
      CollectionCard collectionCard = (CollectionCard)visuals.Item;
      bool isCollectionCard = selectedDeck.CardIds.Contains(collectionCard.CardTemplate.Id);
      bool pointerOnCollection = PointerOverCollection(eventData);
      if (isCollectionCard && pointerOnCollection)
      {
        DropDeckCardInCollection(collectionCard, visuals);
      }
      else if(isCollectionCard)
      {
        DropDeckCardBack();
      }
      else if(!pointerOnCollection && !IsFull)
      {
        DropCollectionCardInDeck(collectionCard, visuals);
      }
      else
      {
        DropCollectionCardBack(collectionCard, visuals);
      }
      
      collectionDropHighLight.Disable();
      deckDropHighLight.Disable();
    }

    /// <summary>
    /// Removes the card, then flies the dragged copy back into its collection display if one
    /// exists. Otherwise the copy shrinks to 0.4 scale over 0.2 s and is released through
    /// VisualsManager once the same 0.2 s has passed.
    /// </summary>
    private void DropDeckCardInCollection(CollectionCard collectionCard, CardVisuals visuals)
    {
      RemoveCardFromDeck(collectionCard.CardTemplate.Id);
      
      if (visuals == null)
      {
        return;
      }
      
      DeckEditCollectionCard deckCollectionCardVisualizer = cardsPanel.GetVisualizer(collectionCard);
      if (deckCollectionCardVisualizer != null)
      {
        deckCollectionCardVisualizer.ReturnCard(visuals);
      }
      else
      {
        visuals.AnimateTo(0.2f, null, null, Vector3.one * 0.4f, false, CardVisuals.Size.None, 0f, Ease.OutQuad, false);
        Routine.WaitForSeconds(0.2f, () => {
            visualsManager.Reference.ReleaseCardVisuals(visuals);
          });
      }
    }

    private void DropDeckCardBack()
    {
      if (dropFailedAudio != null)
      {
        dropFailedAudio.PlayRandom(0.0);
      }
      constructDeckPanel.ReturnDraggedCard();
    }

    /// <summary>
    /// Plays the failure sound and hands the copy back to its collection display, or releases it
    /// when that display doesn't exist.
    /// </summary>
    private void DropCollectionCardBack(CollectionCard collectionCard, CardVisuals visuals)
    {
      if (dropFailedAudio != null)
      {
        dropFailedAudio.PlayRandom(0.0);
      }
      if (visuals != null)
      {
        DeckEditCollectionCard deckCollectionCard = cardsPanel.GetVisualizer(collectionCard);
        if (deckCollectionCard != null)
        {
          deckCollectionCard.ReturnCard(visuals);
        }
        else
        {
          visualsManager.Reference.ReleaseCardVisuals(visuals);
        }
      }
    }

    private void DropCollectionCardInDeck(CollectionCard collectionCard, CardVisuals visuals)
    {
      // The collection display switches to its in-deck look before the card is added.
      if (visuals != null)
      {
        DeckEditCollectionCard deckCollectionCardVisualizer = cardsPanel.GetVisualizer(collectionCard);
        if (deckCollectionCardVisualizer != null)
        {
          deckCollectionCardVisualizer.SetInDeckVisuals();
        }
      }
      // AddCardToDeck redraws the deck panel before the deck visualizer for this id is looked up
      // below, so the copy has a slot to fly to.
      AddCardToDeck(collectionCard.CardTemplate.Id);
      if (visuals != null)
      {
        DeckCardVisualizer visualizer = constructDeckPanel.GetDeckCardVisualizer(collectionCard.CardTemplate.Id);
        // Flies the copy to the deck slot over 0.4 s and releases it when the 0.4 s delay ends,
        // matching the animation length.
        visuals.AnimateTo(0.4f, visualizer.transform, null, new Vector3(0.18f, 0.5f, 1f), true, CardVisuals.Size.None, 0f, Ease.OutExpo, false);
        Routine.WaitForSeconds(0.4f, () => {
            visualsManager.Reference.ReleaseCardVisuals(visuals);
          });
      }
    }

    /// <summary>
    /// Cancel leaves for the main menu through the same save-or-revert path.
    /// </summary>
    private void OnCancelButtonClicked()
    {
      SaveAndSwitchWindow(WindowID.MainMenuWindow);
    }
    
    /// <summary>
    /// Reports a change when the card count differs, when any current card id is absent from the
    /// snapshot, or when a rename is recorded and the current name differs from it. Order is
    /// ignored: each current id only needs to appear somewhere in the snapshot.
    /// </summary>
    private bool DeckChanged()
    {
      if (selectedDeck == null)
      {
        return false;
      }

      if (selectedDeck.CardIds.Count != cardIdsForChangeCheck.Count)
      {
        return true;
      }

      for (int i = 0; i < selectedDeck.CardIds.Count; i++)
      {
        if (!cardIdsForChangeCheck.Contains(selectedDeck.CardIds[i]))
        {
          return true;
        }
      }

      if (!String.IsNullOrEmpty(oldDeckName))
      {
        if (oldDeckName != selectedDeck.Name)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// When the panel isn't displaying yet, filters are refreshed in full; while it is displaying,
    /// only SoftDisplay runs.
    /// </summary>
    private void Display()
    {
      if (!cardsPanel.IsDisplaying)
      {
        cardsPanel.RefreshFilters(true);
      }
      else
      {
        cardsPanel.SoftDisplay();
      }
    }

    public void OnWindowFocus()
    {
      Display();
    }

    public void OnWindowHide()
    {
      constructDeckPanel.Cleanup();
    }

    /// <summary>
    /// The confirm sound plays before the null check, so it plays even with no deck selected.
    /// ChangedCard is set before the deck panel redraws from the updated deck.
    /// </summary>
    public void AddCardToDeck(string cardTemplateId)
    {
      if (dropConfirmAudio != null)
      {
        dropConfirmAudio.PlayRandom(0.0);
      }
      
      if (selectedDeck == null)
      {
        return;
      }
      
      selectedDeck.AddCard(cardTemplateId);
      constructDeckPanel.ChangedCard = cardTemplateId;

      constructDeckPanel.Display(selectedDeck);
    }
    
    /// <summary>
    /// Removal counterpart of AddCardToDeck, with the same sound and redraw order.
    /// </summary>
    public void RemoveCardFromDeck(string cardTemplateId)
    {
      if (dropConfirmAudio != null)
      {
        dropConfirmAudio.PlayRandom(0.0);
      }
      
      if (selectedDeck == null)
      {
        return;
      }
      
      selectedDeck.RemoveCard(cardTemplateId);
      constructDeckPanel.ChangedCard = cardTemplateId;

      constructDeckPanel.Display(selectedDeck);
    }

    /// <summary>
    /// A null event counts as over the collection. On desktop the deck is a right-hand strip: with
    /// width 1920 and deckCollectionBorderVertical 0.2, x = 1700 gives 1 - 0.885 = 0.115, not above
    /// 0.2, so the pointer is over the deck. Elsewhere the deck is a bottom strip: with height 1080
    /// and deckCollectionBorder 0.4, y = 300 gives 0.28, so it is also over the deck.
    /// </summary>
    private bool PointerOverCollection(PointerEventData eventData)
    {
      if (eventData == null)
      {
        return true;
      }
      if (platformService.Reference.IsDesktop)
      {
        return 1f - eventData.position.x / Screen.width > deckCollectionBorderVertical; 
      }
      return eventData.position.y / Screen.height > deckCollectionBorder;
    }
    
    /// <summary>
    /// The back button acts like pressing cancel, including the save check.
    /// </summary>
    public void OnBackButtonPressed()
    {
      cancelButton.Instance.Button.onClick.Invoke();
    }
  }
}
