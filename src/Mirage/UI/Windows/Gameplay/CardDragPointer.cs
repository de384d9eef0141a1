/*
 * Drives dragging a card out of the player's hand. A pointer object follows the mouse or the first
 * touch, and the dragged card animates onto it. Dropbox enter and exit events track whether the
 * pointer is over the hand, the field or the bin. StartDrag subscribes to the card's drag and
 * pointer-up events, the bin and field dropboxes and the result queue, and starts a per-frame tilt
 * update; DragCleanup removes all of these. Releasing over the field plays the card, and releasing
 * over the hand puts it back. Turn end, timeout, a starting result queue, a focus change or a
 * pause cancel the drag.
 */
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Generic;
using Promises;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Gameplay {
  public class CardDragPointer : MonoBehaviour,
                                 IOnWindowInitialized {
    /// <summary>
    /// Localization key whose string is formatted with the card's mana cost as the only argument.
    /// </summary>
    private const string NOT_ENOUGH_MANA = "not-enough-mana";


    /// <summary>
    /// Passed straight to the message service rather than looked up through the localization
    /// service.
    /// </summary>
    private const string NO_TARGET = "no-target";

    public event Action<CardVisuals, PointerEventData> OnCardDragBegin;
    /// <summary>
    /// The bool is true only when the drag ended with the pointer over the field.
    /// </summary>
    public event Action<CardVisuals, bool> OnCardDragEnd;

    /// <summary>
    /// Where the pointer is during a drag: reset to Hand in StartDrag, then switched by the bin and
    /// field dropbox enter and exit handlers.
    /// </summary>
    private enum DragOver {
      Hand,
      Field,
      Bin
    }

    [SerializeField]
    private CardVisualsDropbox fieldDropBox;

    /// <summary>
    /// Used for cards that need a target; nonTargetSpellDrag is used for all other cards.
    /// </summary>
    [SerializeField] private TargetCardDragVisualization unitCardDrag;
    [SerializeField] private NonTargetSpellDragVisualization nonTargetSpellDrag;

    [SerializeField] private float desktopPointerVerticalOffset;

    /// <summary>
    /// Smooth time for SmoothDamp in UpdateCardPhysics; a smaller value shortens the lag and so the
    /// tilt.
    /// </summary>
    [SerializeField] private float pointerRotationSmoothness = 0.1f;
    [SerializeField] private float mobilePointerVerticalOffset = 20f;
    [SerializeField] private AudioGroup pickCardAudio;
    [SerializeField] private AudioGroup playCardAudio;

    private readonly ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
    private readonly ServiceReference<TimerService> timerService = new ServiceReference<TimerService>();
    private readonly ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();
    private readonly ServiceReference<IGrid> grid = new ServiceReference<IGrid>();
    private readonly ServiceReference<GameplayMessageService> messageService = new ServiceReference<GameplayMessageService>();
    private readonly ServiceReference<ILocalizationService> localizationService = new ServiceReference<ILocalizationService>();
    private PlayerCardVisualsController controller;
    /// <summary>
    /// Set in StartDrag and nulled in DragCleanup, so a non-null value means a drag is running; the
    /// cancel paths check this.
    /// </summary>
    private CardVisuals draggedCard;
    private ICardDragVisualization cardDragVisualization;
    private DragOver currentDragOver;
    private RectTransform rectTransform;
    private RectTransform parentRectTransform;
    /// <summary>
    /// Lagging copy of the pointer's world position; its distance from the real position drives the
    /// card tilt.
    /// </summary>
    private Vector3 pointerSmoothPosition;
    private Vector3 smoothPointerVelocity;
    private Routine cardPhysicsUpdate;
    /// <summary>
    /// Chosen once by platform in OnWindowInitialized and added to the pointer's screen y so the
    /// card sits above the finger or cursor.
    /// </summary>
    private float pointerVerticalOffset;
    private GameResultQueue resultQueue => gameService.Reference.GameResultQueue;

    public PlayerCardVisualsController Controller {
      get { return controller; }
      set { controller = value; }
    }

    /// <summary>
    /// With no touches this yields a default Touch, whose radius is zero, so GetPointerPosition
    /// then adds only the vertical offset.
    /// </summary>
    private Touch CurrentTouch => Input.touchCount > 0 ? Input.GetTouch(0) : default(Touch);

    /// <summary>
    /// Must run before any drag, because it caches the rect transforms used for positioning and
    /// registers for game start and end.
    /// </summary>
    public void OnWindowInitialized(Window window) {
      var platform = windowService.Reference.GetPlatformID();

      if (platform == PlatformID.Mobile) {
        pointerVerticalOffset = mobilePointerVerticalOffset;
      } else {
        pointerVerticalOffset = desktopPointerVerticalOffset;
      }

      rectTransform = GetComponent<RectTransform>();
      parentRectTransform = transform.parent.GetComponent<RectTransform>();
      fieldDropBox.gameObject.SetActive(false);
      gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
      gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
    }

    /// <summary>
    /// Per-game subscriptions. The TurnEnded listener is filtered, so only the local player's turn
    /// end cancels a drag.
    /// </summary>
    private void OnGameInitialized() {
      gameService.Reference.OnLocalPlayerEndTurnEvent += OnLocalPlayerEndTurn;
      timerService.Reference.LocalPlayerTimerEnded += OnLocalPlayerTimedOut;
      var queue = gameService.Reference.GameResultQueue;
      queue.AddResultListener<TurnEnded>(OnTurnEnded, result => result.Player == gameService.Reference.LocalPlayer);
    }

    private void OnGameTerminated() {
      gameService.Reference.OnLocalPlayerEndTurnEvent -= OnLocalPlayerEndTurn;
      timerService.Reference.LocalPlayerTimerEnded -= OnLocalPlayerTimedOut;
    }

    private void OnTurnEnded(TurnEnded gameResult) {
      CancelDrag();
    }

    private void OnLocalPlayerTimedOut() {
      CancelDrag();
    }

    private void OnLocalPlayerEndTurn() {
      CancelDrag();
    }

    /// <summary>
    /// The pointer is placed and pointerSmoothPosition reset to it before the tilt routine starts,
    /// so the first frame shows no rotation jump.
    /// </summary>
    public void StartDrag(CardVisuals visuals, PointerEventData pointerData) {
      if (pickCardAudio != null) {
        pickCardAudio.PlayRandom();
      }

      draggedCard = visuals;
      var mousePosition = GetPointerPosition();
      SetPointerPosition(mousePosition);
      pointerSmoothPosition = transform.position;
      AnimateToTransform(visuals);
      var card = visuals.Item as Card;

      if (!card.NeedsTarget()) {
        cardDragVisualization = nonTargetSpellDrag;
        nonTargetSpellDrag.SetCardDragVisuals(card.Visuals);
      } else {
        cardDragVisualization = unitCardDrag;
      }

      cardDragVisualization.OnBeginDrag(mousePosition, visuals);
      visuals.OnDragEvent += OnCardDragEvent;
      visuals.OnPointerUpEvent += OnCardEndDragEvent;
      controller.BinController.Dropbox.OnItemDragEnter += OnBinDropboxEnter;
      controller.BinController.Dropbox.OnItemDragExit += OnBinDropboxExit;
      // The field dropbox is active only while dragging, so it raises enter and exit events only
      // then.
      fieldDropBox.gameObject.SetActive(true);
      fieldDropBox.OnItemDragEnter += OnFieldDropboxEnter;
      fieldDropBox.OnItemDragExit += OnFieldDropboxExit;
      // Any result queue that starts while dragging cancels the drag through OnResultQueueStarted.
      resultQueue.AddResultListener<ResultQueueStarted>(OnResultQueueStarted);
      cardPhysicsUpdate = Routine.Update(this, UpdateCardPhysics);
      DispatchOnCardDragBegin(pointerData);
      currentDragOver = DragOver.Hand;
    }

    /// <summary>
    /// Moves the card over 0.2 seconds to 520 units above the pointer, at 1.3x scale and with big
    /// graphics.
    /// </summary>
    public void AnimateToTransform(CardVisuals visuals) {
      visuals.AnimateTo(0.2f,
                        transform,
                        Vector3.up * 520,
                        Vector3.one * 1.3f,
                        graphicsSize: CardVisuals.Size.Big);
    }

    private void OnCardDragEvent(CardVisuals visuals, PointerEventData pointerData) {
      var dragPosition = GetPointerPosition();
      SetPointerPosition(dragPosition);
      cardDragVisualization.OnDrag(dragPosition, draggedCard);
    }

    /// <summary>
    /// Keeps x away from the screen sides by 16% of the screen height: on 1920x1080, x is clamped
    /// to 172.8..1747.2 before projecting into world space.
    /// </summary>
    private void SetPointerPosition(Vector3 dragPosition) {
      var offsetY = Screen.height * .16f;
      dragPosition.x = Mathf.Clamp(dragPosition.x, offsetY, Screen.width - offsetY);
      Vector3 worldPosition = GetPointerWorldPosition(dragPosition);
      transform.position = worldPosition;
    }

    /// <summary>
    /// Maps a screen point through the UI camera onto the plane of the parent rect.
    /// </summary>
    private Vector3 GetPointerWorldPosition(Vector3 dragPosition) {
      RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRectTransform,
                                                              dragPosition,
                                                              windowService.Reference.UICamera,
                                                              out var worldPosition);

      return worldPosition;
    }

    private void OnApplicationPause() {
      if (draggedCard == null) {
        return;
      }

      OnCardEndDragEvent(draggedCard, null);
    }

    /// <summary>
    /// Over the field the card is played and the promise shown in a status window; over the hand it
    /// returns at the pointer's world x. The end event is dispatched before DragCleanup, which
    /// nulls the draggedCard the event passes.
    /// </summary>
    private void OnCardEndDragEvent(CardVisuals visuals, PointerEventData pointerData) {
      switch (currentDragOver) {
        case DragOver.Field:
          var status = DropCardOnField(visuals);
          StatusWindow.Show(status);

          break;
        case DragOver.Hand:
          var positionX = GetPointerWorldPosition(GetPointerPosition()).x;
          controller.HandVisualsController.PutBackInHand(visuals, positionX);

          break;
      }

      DispatchOnCardDragEnd(currentDragOver == DragOver.Field);
      DragCleanup();
      cardDragVisualization.Cancel();
    }

    /// <summary>
    /// Chains on the visualization's play promise. On success it plays the audio and removes the
    /// card from the controller; on failure it puts the card back in the hand.
    /// </summary>
    public IPromise DropCardOnField(CardVisuals visuals) {
      return cardDragVisualization.PlayCard(visuals)
                                  .Then(() => {
                                          if (playCardAudio != null) {
                                            playCardAudio.PlayRandom();
                                          }

                                          controller.RemoveCard(visuals);
                                        })
                                  .Catch(exc => controller.HandVisualsController.PutBackInHand(visuals));
    }

    /// <summary>
    /// Undoes every subscription made in StartDrag and stops the tilt routine. It reads draggedCard
    /// before clearing it, so it needs a running drag.
    /// </summary>
    private void DragCleanup() {
      cardPhysicsUpdate.Stop();
      draggedCard.OnDragEvent -= OnCardDragEvent;
      draggedCard.OnPointerUpEvent -= OnCardEndDragEvent;
      draggedCard = null;
      controller.BinController.Dropbox.OnItemDragEnter -= OnBinDropboxEnter;
      controller.BinController.Dropbox.OnItemDragExit -= OnBinDropboxExit;
      fieldDropBox.OnItemDragEnter -= OnFieldDropboxEnter;
      fieldDropBox.OnItemDragExit -= OnFieldDropboxExit;
      fieldDropBox.gameObject.SetActive(false);
      resultQueue.RemoveResultListener<ResultQueueStarted>(OnResultQueueStarted);
    }

    /// <summary>
    /// Runs each frame during a drag and turns the gap between the real and smoothed pointer into a
    /// tilt. A gap of (2, 0, 0) gives a rotation of (0, -24, 10) degrees.
    /// </summary>
    private void UpdateCardPhysics() {
      pointerSmoothPosition = Vector3.SmoothDamp(pointerSmoothPosition,
                                                 transform.position,
                                                 ref smoothPointerVelocity,
                                                 pointerRotationSmoothness);

      var movementVector = transform.position - pointerSmoothPosition;

      transform.rotation = Quaternion.Euler(new Vector3(movementVector.y * 15,
                                                        -movementVector.x * 12,
                                                        movementVector.x * 5));
    }

    /// <summary>
    /// Shrinks the card to 0.7x on the bin anchor; the exit handler moves it back onto the pointer.
    /// </summary>
    private void OnBinDropboxEnter(PointerEventData eventData, CardVisuals cardVisuals) {
      currentDragOver = DragOver.Bin;
      cardVisuals.AnimateTo(.2f,
                            controller.BinController.CardAnchor,
                            scale: Vector3.one * 0.7f);
    }

    private void OnBinDropboxExit(PointerEventData eventData, CardVisuals cardVisuals) {
      currentDragOver = DragOver.Hand;
      AnimateToTransform(cardVisuals);
    }

    /// <summary>
    /// An unplayable card ends the drag at once instead of waiting for release. The message is "not
    /// enough mana" when the cost exceeds current mana, otherwise "no target".
    /// </summary>
    private void OnFieldDropboxEnter(PointerEventData eventData, CardVisuals cardVisuals) {
      currentDragOver = DragOver.Field;
      var card = (Card)cardVisuals.Item;

      if (!card.IsCardPlayable()) {
        if (card.ManaCost > gameService.Reference.LocalPlayer.CurrentMana) {
          messageService.Reference.Show(string.Format(localizationService.Reference.GetString(NOT_ENOUGH_MANA), card.ManaCost));
        } else {
          messageService.Reference.Show(NO_TARGET, true);
        }

        CancelDrag();

        return;
      }

      cardDragVisualization.OnFieldEnter(cardVisuals);
    }

    private void OnFieldDropboxExit(PointerEventData eventData, CardVisuals cardVisuals) {
      currentDragOver = DragOver.Hand;
      cardDragVisualization.OnFieldExit(this, cardVisuals);
    }

    private void OnResultQueueStarted(ResultQueueStarted gameResult) {
      CancelDrag();
    }

    /// <summary>
    /// Returns early when no drag is running, so the many cancel triggers can fire at any time. It
    /// dispatches with played false before cleanup nulls draggedCard.
    /// </summary>
    public void CancelDrag() {
      if (draggedCard == null) {
        return;
      }

      controller.HandVisualsController.PutBackInHand(draggedCard);
      DispatchOnCardDragEnd(false);
      cardDragVisualization.Cancel();
      DragCleanup();
    }

    /// <summary>
    /// Returns the mouse position raised by the touch radius plus the platform offset. With an
    /// offset of 20 and no touch, the point is raised by 20 pixels.
    /// </summary>
    private Vector3 GetPointerPosition() {
      var touch = CurrentTouch;

      Vector3 mousePosition = Input.mousePosition;

      switch (touch.phase) {
        case TouchPhase.Began:
        case TouchPhase.Moved:
        case TouchPhase.Stationary:
          mousePosition = Input.mousePosition;
          break;
      }

      mousePosition += Vector3.up * (touch.radius + pointerVerticalOffset);

      return mousePosition;
    }

    /// <summary>
    /// A focus change in either direction cancels a running drag.
    /// </summary>
    private void OnApplicationFocus(bool paused) {
      if (draggedCard != null) {
        CancelDrag();
      }
    }

    private void OnApplicationPause(bool paused) {
      if (draggedCard != null) {
        CancelDrag();
      }
    }

    /// <summary>
    /// The delegate is copied to a local first, so the null check and the call use the same
    /// handler.
    /// </summary>
    private void DispatchOnCardDragBegin(PointerEventData pointerData) {
      var handler = OnCardDragBegin;

      if (handler != null) {
        handler(draggedCard, pointerData);
      }
    }

    private void DispatchOnCardDragEnd(bool played) {
      var handler = OnCardDragEnd;

      if (handler != null) {
        handler(draggedCard, played);
      }
    }
  }
}
