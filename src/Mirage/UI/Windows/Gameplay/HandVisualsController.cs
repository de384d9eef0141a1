/*
 * Lays out the local player's hand of card visuals under an anchor and decides when the hand can
 * be played. On game start it subscribes to turn, timer and result-queue events and builds the
 * hand from the player's cards; on game end it unsubscribes and releases every visual. The hand
 * becomes active only when the result queue finishes during the player's turn while the player
 * still has time. A single tracked pointer lets one card at a time be dragged out (active hand) or
 * shown enlarged (inactive hand), and PutBackInHand returns a card that was not played.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Timers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class HandVisualsController : MonoBehaviour, IOnWindowInitialized
	{
        private const string NOT_YOUR_TURN = "not-your-turn";
        private const string WAIT_FOR_ACTIONS = "wait-for-actions";

        private ServiceReference<IGameService> gameService;

		private ServiceReference<TimerService> timerService;

		private ServiceReference<VisualsManager> visualsManager;

        private ServiceReference<GameplayMessageService> messageService;


        [SerializeField]
		private float cardSizeInHand = 0.6f;

		[SerializeField]
		private Transform handAnchor;

		[SerializeField]
		private CanvasGroup canvasGroup;

		[SerializeField]
		private RectTransform cardDisplayAnchor;

        [SerializeField]
        private Vector3 binAvailablePosition;

        [SerializeField]
        private float binAvailableScale;

        /// <summary>
        /// Sentinel for "no pointer is being tracked"; pointer ids are compared against it.
        /// </summary>
        private const int POINTER_NULL = -999;

		/// <summary>
		/// Holds the id of the one pointer that currently owns a card interaction; other pointers
		/// are ignored until it is reset.
		/// </summary>
		private int currentPointer = POINTER_NULL;

		private PlayerCardVisualsController controller;

		private List<CardVisuals> cardsInHand = new List<CardVisuals>();

		/// <summary>
		/// Chooses between dragging a card out and only enlarging it on pointer down.
		/// </summary>
		private bool isHandActive = true;

        private Vector3 handPosition;

		/// <summary>
		/// Horizontal spacing between neighbouring cards in handAnchor's local space.
		/// </summary>
		private float tileOffset = 265;

        /// <summary>
        /// Slot the last removed card came from, used by PutBackInHand when no x position is given.
        /// </summary>
        private int lastRemovedIndex = -1;

        /// <summary>
        /// Both flags must be true for the hand to activate or for cards to be highlighted; the
        /// turn and timer events set and clear them separately.
        /// </summary>
        private bool playersTurn;
        private bool playerHasTime;

        public PlayerCardVisualsController Controller
        {
            set { controller = value; }
            get { return controller; }
        }

        /// <summary>
        /// Controller must be assigned before this runs, since its bin controller is subscribed
        /// here.
        /// </summary>
        public void OnWindowInitialized(Window window)
		{
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
            controller.BinController.OnAvailabilityChange += OnBinAvailabilityChange;
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent += OnLanguageChanged;

            // Stores the hand's resting position so it can move back there when the bin becomes
            // unavailable.
            handPosition = handAnchor.transform.localPosition;
        }

        private void OnLanguageChanged(ILocalizationService obj)
        {
            if (cardsInHand == null) return;

            for (int i = 0; i < cardsInHand.Count; i++)
            {
                cardsInHand[i].Display();
            }
        }

        /// <summary>
        /// Subscriptions made here are removed in OnGameTerminated, except the result-queue
        /// listeners, which are attached to the game's own queue.
        /// </summary>
        private void OnGameInitialized()
        {
            gameService.Reference.OnLocalPlayerEndTurnEvent += OnLocalPlayerEndTurn;
            timerService.Reference.LocalPlayerTimerEnded += OnLocalPlayerTimerEnded;
            timerService.Reference.LocalPlayerTimerExtended += OnLocalPlayerTimerExtended;

            var queue = gameService.Reference.GameResultQueue;
            queue.AddResultListener<ResultQueueFinished>(OnResultQueueFinished);
            // Turn and discard results are filtered so only those for the local player reach this
            // controller.
            queue.AddResultListener<TurnStarted>(OnTurnStarted, gameResult => IsPlayerMe(gameResult));
            queue.AddResultListener<CardDiscarded>(OnPlayerCardDiscarded, gameResult => IsOwnedByMe(gameResult));

            for (int i = 0; i < gameService.Reference.LocalPlayer.Hand.Count; i++)
            {
                AddNewCardFromDeck(visualsManager.Reference.GetPersistentCardVisuals(gameService.Reference.LocalPlayer.Hand[i]));
            }

            // The hand starts inactive and waits for the first finished result queue on the
            // player's turn.
            DeactivateHand();
        }

        private void OnGameTerminated()
        {
            gameService.Reference.OnLocalPlayerEndTurnEvent -= OnLocalPlayerEndTurn;
            timerService.Reference.LocalPlayerTimerEnded -= OnLocalPlayerTimerEnded;
            timerService.Reference.LocalPlayerTimerExtended -= OnLocalPlayerTimerExtended;
            playersTurn = false;
            playerHasTime = false;
            // Clearing both flags first keeps later highlight calls off until a new turn starts.
            Cleanup();
        }

		private bool IsOwnedByMe(ICardResult gameResult)
		{
			return gameResult.Owner == gameService.Reference.LocalPlayer;
		}

		private bool IsPlayerMe(IPlayerResult gameResult)
		{
			return gameResult.Player == gameService.Reference.LocalPlayer;
		}

        /// <summary>
        /// Activation is deferred until queued results have played out, so the player cannot act
        /// during animations.
        /// </summary>
        private void OnResultQueueFinished(ResultQueueFinished gameResult)
        {
            if (playersTurn && playerHasTime)
            {
                ActivateHand();
                // Resets the pointer so any interaction left open during the deactivated phase no
                // longer blocks new input.
                currentPointer = POINTER_NULL;
            }
        }

        private void OnTurnStarted(TurnStarted gameResult, Action finishTask)
        {
            playersTurn = true;
            playerHasTime = true;
            // The queue's task for this result finishes only after 3 seconds, which delays the
            // queue's finish and therefore activation.
            Routine.WaitForSeconds(3, finishTask);
        }

        private void OnPlayerCardDiscarded(CardDiscarded gameResult, Action finishTask)
        {
            // Cards are matched by their data item; a discard with no visual in the hand still
            // finishes the task.
            var visual = cardsInHand.Find(v => v.Item == gameResult.Card);
            if (visual != null)
            {
                RemoveFromHand(visual);
                controller.RemoveCard(visual);
            }

            finishTask();
        }

		private void OnLocalPlayerEndTurn()
		{
            playersTurn = false;
			DeactivateHand();
		}

		private void OnLocalPlayerTimerEnded()
		{
            playerHasTime = false;
			DeactivateHand();
		}

		private void OnLocalPlayerTimerExtended()
		{
            playerHasTime = true;
        }

        private void ActivateHand()
        {
            canvasGroup.DOFade(1, 0.25f);
            for (int i = 0; i < gameService.Reference.LocalPlayer.Hand.Count; ++i)
            {
                gameService.Reference.LocalPlayer.Hand[i].SetHighlightActive(true);
            }

            isHandActive = true;
            ReorderCards();
        }

        /// <summary>
        /// Dims the hand to half opacity, removes highlights and re-lays out the cards.
        /// </summary>
        public void DeactivateHand()
        {
            canvasGroup.DOFade(0.5f, 0.25f);
            for (int i = 0; i < gameService.Reference.LocalPlayer.Hand.Count; ++i)
            {
                gameService.Reference.LocalPlayer.Hand[i].SetHighlightActive(false);
            }

            isHandActive = false;
            ReorderCards();
        }

        /// <summary>
        /// When the bin is available the hand moves to binAvailablePosition and scales to
        /// binAvailableScale over 0.3 s, otherwise back to the stored resting position at scale 1.
        /// </summary>
        private void OnBinAvailabilityChange(bool available)
        {
            if(available)
            {
                handAnchor.transform.DOLocalMove(binAvailablePosition, 0.3f, false);
                handAnchor.transform.DOScale(binAvailableScale, 0.3f);
            }
            else
            {
                handAnchor.transform.DOLocalMove(handPosition, 0.3f, false);
                handAnchor.transform.DOScale(1, 0.3f);
            }
        }

		/// <summary>
		/// The highlight stays off outside the player's turn or after the timer runs out, whatever
		/// is requested.
		/// </summary>
		public void SetHighlightActive(int cardIndex, bool active)
		{
			gameService.Reference.LocalPlayer.Hand[cardIndex].SetHighlightActive(active && playersTurn && playerHasTime);
		}

		public void DisplayCardAt(int cardIndex, RectTransform position)
		{
			cardsInHand[cardIndex].AnimateTo(0.1f, position, Vector3.zero, Vector3.one * 1.3f, false,
				CardVisuals.Size.Big);
		}

		/// <summary>
		/// Enlarges a card above the display anchor at the card's current x, clamped to the
		/// anchor's width; for example, a width of 600 limits x to -300..300.
		/// </summary>
		private void DisplayCard(CardVisuals visuals)
		{
			var localPosition = cardDisplayAnchor.InverseTransformPoint(visuals.transform.position);
			var x = Mathf.Clamp(localPosition.x, -cardDisplayAnchor.rect.width / 2, cardDisplayAnchor.rect.width / 2);
            visuals.AnimateTo(0.3f, cardDisplayAnchor, new Vector3(x, 0, 0), Vector3.one * 1.3f, false, CardVisuals.Size.Big, -1, Ease.OutQuad, true);
        }

		/// <summary>
		/// The first pointer to press claims the interaction; presses from other pointers are
		/// ignored until it is released.
		/// </summary>
		private void OnCardPointerDown(CardVisuals visuals, PointerEventData pointerData)
		{
			if (currentPointer != POINTER_NULL) return;
			currentPointer = pointerData.pointerId;

			if (isHandActive)
			{
				BeginDrag(visuals, pointerData);
			}
			else
			{
				DisplayCard(visuals);
			}
		}

		/// <summary>
		/// Only the owning pointer can release the claim; the card stays where the drag left it.
		/// </summary>
		private void OnCardDragEnd(CardVisuals visuals, PointerEventData pointerData)
		{
			if (pointerData.pointerId != currentPointer) return;
			currentPointer = POINTER_NULL;
        }

		private void OnCardPointerUp(CardVisuals visuals, PointerEventData pointerData)
		{
			if (pointerData.pointerId != currentPointer) return;

			currentPointer = POINTER_NULL;

			// An inactive hand only enlarged the card, so re-laying out the hand puts it back in
			// its slot.
			if(!isHandActive)
				ReorderCards();
		}

		/// <summary>
		/// The card leaves the hand list before the drag, and the whole hand is deactivated while
		/// it is being dragged.
		/// </summary>
		private void BeginDrag(CardVisuals visuals, PointerEventData pointerData)
		{
			RemoveFromHand(visuals);
			DeactivateHand();

			controller.CardDragPointer.StartDrag(visuals, pointerData);
            DoneButtonController.instance.ChangeButtonState(DoneButtonController.ButtonState.ActionsNonInteractive);
        }

        /// <summary>
        /// Adding the same visual twice is ignored. New cards start 800 units left of the anchor
        /// and animate into place.
        /// </summary>
        public void AddNewCardFromDeck(CardVisuals cardVisuals)
        {
            if (cardsInHand.Contains(cardVisuals)) return;

			cardVisuals.ShowAt(handAnchor, Vector3.left * 800, cardSizeInHand);

            AddNewCard(cardVisuals);
        }

		/// <summary>
		/// Every card in the hand is re-laid out over the given duration, not only the new one.
		/// </summary>
		public void AddNewCard(CardVisuals cardVisuals, float duration = 0.5f)
		{
            cardsInHand.Add(cardVisuals);

			(cardVisuals.Item as Card).SetHighlightActive(playersTurn && playerHasTime);

            var initial = duration;
            ReorderCards(null, initial);
            AddCardListeners(cardVisuals);

			cardVisuals.Display();
        }

        /// <summary>
        /// Listeners are removed even when the card is not in the hand; lastRemovedIndex is
        /// recorded only when it was.
        /// </summary>
        public void RemoveFromHand(CardVisuals cardVisuals)
        {
            RemoveCardListeners(cardVisuals);
            int index = cardsInHand.IndexOf(cardVisuals);

            if (index >= 0)
            {
                lastRemovedIndex = index;
                cardsInHand.RemoveAt(index);
                ReorderCards();
            }
        }

        /// <summary>
        /// With an x position the card is added and the hand is sorted by world x, so it lands
        /// where it was dropped; the value itself is not used beyond choosing this path. Without
        /// one it goes back into the slot it was removed from.
        /// </summary>
        public void PutBackInHand(CardVisuals cardVisuals, float? xPosition=null)
        {
            if (xPosition.HasValue)
            {
                cardsInHand.Add(cardVisuals);
                cardsInHand.Sort((x, y) => x.transform.position.x.CompareTo(y.transform.position.x));
            }
            else
            {
                cardsInHand.Insert(lastRemovedIndex, cardVisuals);
                lastRemovedIndex = -1;
            }

            cardVisuals.SetAlpha(1, 0.4f);

            if (playersTurn && playerHasTime)
            {
                ActivateHand();
            }

            currentPointer = POINTER_NULL;
            AddCardListeners(cardVisuals);
            ReorderCards();

            DoneButtonController.instance.UpdateButtonState();
        }

		/// <summary>
		/// Cards are centred on the anchor: x = i*265 - count/2*265 + 132.5. With 3 cards that
		/// gives -265, 0 and 265; with 4 it gives -397.5, -132.5, 132.5 and 397.5. A single index
		/// updates only that card but still uses the full count.
		/// </summary>
		public void ReorderCards(int? singleUpdateIndex = null, float duration = 0.3f)
		{
			var position = Vector3.zero;
			
			var start = singleUpdateIndex ?? 0;
			var end = singleUpdateIndex != null ? start + 1 : cardsInHand.Count;

			for (int i = start; i < end; ++i)
			{
				position.x = i * tileOffset - cardsInHand.Count / 2f * tileOffset + tileOffset / 2;
                var card = cardsInHand[i];
				card.Display();
				card.AnimateTo(duration, handAnchor, position, Vector3.one * cardSizeInHand,
					true,
					CardVisuals.Size.Small);
			}
		}

		/// <summary>
		/// Each handler is removed before being added so repeated calls never subscribe it twice.
		/// </summary>
		private void AddCardListeners(CardVisuals cardVisuals)
		{
            cardVisuals.OnPointerDownEvent -= OnCardPointerDown;
            cardVisuals.OnPointerDownEvent += OnCardPointerDown;
            cardVisuals.OnEndDragEvent -= OnCardDragEnd;
            cardVisuals.OnEndDragEvent += OnCardDragEnd;
            cardVisuals.OnPointerUpEvent -= OnCardPointerUp;
			cardVisuals.OnPointerUpEvent += OnCardPointerUp;
			cardVisuals.OnPointerEnterEvent -= OnCardPointerEnter;
			cardVisuals.OnPointerEnterEvent += OnCardPointerEnter;
			cardVisuals.OnPointerExitEvent -= OnCardPointerExit;
			cardVisuals.OnPointerExitEvent += OnCardPointerExit;
		}

		private void OnCardPointerExit(CardVisuals visuals, PointerEventData arg2)
		{
		}

		private void OnCardPointerEnter(CardVisuals visuals, PointerEventData pointerdata)
		{
			if (currentPointer != POINTER_NULL)
				return;
		}

		private void RemoveCardListeners(CardVisuals cardVisuals)
		{
			cardVisuals.OnPointerDownEvent -= OnCardPointerDown;
            cardVisuals.OnPointerUpEvent -= OnCardPointerUp;
            cardVisuals.OnEndDragEvent -= OnCardDragEnd;
            cardVisuals.OnPointerEnterEvent -= OnCardPointerEnter;
			cardVisuals.OnPointerExitEvent -= OnCardPointerExit;
		}

		/// <summary>
		/// Walks backwards because RemoveFromHand removes entries from the list being iterated.
		/// </summary>
		private void Cleanup()
		{
			for (var i = cardsInHand.Count - 1; i >= 0; i--)
			{
				var sdc = cardsInHand[i];
				RemoveFromHand(sdc);
			}
			cardsInHand.Clear();

			visualsManager.Reference.ReleaseAllCardVisuals();
		}
	}
}
