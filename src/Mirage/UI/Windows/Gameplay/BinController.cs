/*
 * Controls a card recycle bin during gameplay. When a card drag begins and the game options allow
 * recycling that card, the bin shows and narrows its drop area toward the pointer. It then waits
 * for the drag end to hide again. A drop sends a recycle request: success removes the card through
 * the controller, failure puts it back in hand. The bin then stays unavailable until the next
 * TurnStarted result. Controller must be set before OnWindowInitialized, which subscribes to its
 * drag pointer.
 */
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using IPromise = Promises.IPromise;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class BinController : MonoBehaviour, IOnWindowInitialized
	{
		[SerializeField] private CardVisualsDropbox dropbox;
		[SerializeField] private Transform cardAnchor;
		[SerializeField] private Animator binAnimator;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)] private string availableBool;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)] private string shownBool;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)] private string openBool;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string insertCardTrigger;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)] private string extractCardBool;
		[SerializeField] private AudioGroup enterAudio;
		[SerializeField] private AudioGroup dropAudio;

		private ServiceReference<IGameService> gameService;
		private PlayerCardVisualsController controller;
		private bool available;
		private RectTransform dropboxRectTransform;
		private float originalDropboxWidth;
		private Routine recycleRoutine;

		public event System.Action<bool> OnAvailabilityChange;
		public CardVisualsDropbox Dropbox => dropbox;
		public Transform CardAnchor => cardAnchor;

		public PlayerCardVisualsController Controller
		{
			get => controller;
			set => controller = value;
		}

		/// <summary>
		/// This field hides Behaviour.enabled, so Enabled does not switch the component itself. It
		/// only gates recycling and availability.
		/// </summary>
		private bool enabled = true;
		public bool Enabled
		{
			get => enabled;
			set => enabled = value;
		}

		public void OnWindowInitialized(Window window)
		{
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			dropbox.OnItemDragEnter += OnItemDragEnter;
			dropbox.OnItemDragExit += OnItemDragExit;
			dropbox.OnDropEvent += OnCardDroppedInBin;
			controller.CardDragPointer.OnCardDragBegin += OnCardDragBegin;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
			dropboxRectTransform = dropbox.GetComponent<RectTransform>();
			originalDropboxWidth = dropboxRectTransform.sizeDelta.x;
		}

		private void OnGameInitialized()
		{
			GameResultQueue gameResultController = gameService.Reference.GameResultQueue;
			// The filter makes only the local player's recycled cards reach OnCardRecycled.
			gameResultController.AddResultListener<CardRecycled>(OnCardRecycled, result => result.Card.Owner == gameService.Reference.LocalPlayer);
			gameResultController.AddResultListener<TurnStarted>(OnTurnStarted);

			// The drop area starts hidden and is only activated by Show during a drag.
			dropbox.gameObject.SetActive(false);
		}

		private void OnTurnStarted(TurnStarted gameResult, System.Action finishTask)
		{
			// Availability is set at once, while the result queue is released 0.1 seconds later.
			Routine.WaitForSeconds(0.1f, finishTask);
			SetAvailable(true);
		}

		private void OnCardRecycled(CardRecycled gameResult, System.Action finish)
		{
			// With no recycle routine, the result completes immediately; otherwise completion
			// waits for that routine's end.
			if (recycleRoutine == null)
			{
				finish();
				return;
			}

			recycleRoutine.OnEndedEvent += finish;
		}

		private void OnCardDragBegin(CardVisuals cardVisuals, PointerEventData pointerData)
		{
			if (!enabled || !gameService.Reference.Options.CanRecycleCard(cardVisuals.Item as Card))
			{
				return;
			}

			Show(pointerData);

			// Subscribed per drag and removed in OnCardDragEnd, so each drag that shows the bin
			// hides it once.
			controller.CardDragPointer.OnCardDragEnd += OnCardDragEnd;
		}

		private void OnCardDragEnd(CardVisuals cardVisuals, bool played)
		{
			Hide();

			controller.CardDragPointer.OnCardDragEnd -= OnCardDragEnd;
		}

		private bool IsOwnedByMe(ICardResult gameResult)
		{
			return gameResult.Owner == gameService.Reference.LocalPlayer;
		}

		private void OnGameTerminated()
		{
			Hide();
			// Removes the handler in case the game ends mid-drag; removing a handler that is not
			// attached is harmless in C#.
			controller.CardDragPointer.OnCardDragEnd -= OnCardDragEnd;
		}

		private void OnItemDragEnter(PointerEventData eventData, CardVisuals cardVisuals)
		{
			if (enterAudio != null)
			{
				enterAudio.PlayRandom();
			}

			binAnimator.SetBool(openBool, true);
		}

		private void OnItemDragExit(PointerEventData eventData, CardVisuals cardVisuals)
		{
			binAnimator.SetBool(openBool, false);
		}

		public void Show(PointerEventData pointerData)
		{
			binAnimator.SetBool(shownBool, true);
			dropbox.gameObject.SetActive(true);

			RectTransformUtility.ScreenPointToLocalPointInRectangle(dropboxRectTransform, pointerData.position, pointerData.pressEventCamera, out Vector2 localPoint);
			// The width is clamped between 88 and the original width. Example: original 400 and
			// pointer x 300 give min(400, 200) = 200. A pointer x of 150 gives 50, which is raised
			// to 88.
			float width = Mathf.Max(Mathf.Min(originalDropboxWidth, localPoint.x - 100f), 88f);
			dropboxRectTransform.sizeDelta = new Vector2(width, dropboxRectTransform.sizeDelta.y);
		}

		public void Hide()
		{
			binAnimator.SetBool(shownBool, false);
			binAnimator.SetBool(openBool, false);

			// The dropbox object is deactivated one frame later rather than immediately, while the
			// animator flags change now.
			Routine.WaitForNumberOfFrames(1, () => dropbox.gameObject.SetActive(false));
		}

		public void InsertCard()
		{
			binAnimator.SetTrigger(insertCardTrigger);
		}

		public void ShowExtractCard()
		{
			binAnimator.SetBool(extractCardBool, true);
		}

		public void HideExtractCard()
		{
			binAnimator.SetBool(extractCardBool, false);
		}

		private void OnCardDroppedInBin(PointerEventData eventData, CardVisuals visuals)
		{
			if (dropAudio != null)
			{
				dropAudio.PlayRandom();
			}

			Card card = visuals.Item as Card;

			IPromise promise = gameService.Reference.RecycleCard(card);
			// Whether the card leaves the hand or goes back depends on the server outcome, not on
			// the drop itself.
			promise
				.Then(() => controller.RemoveCard(visuals))
				.Catch(exc => controller.HandVisualsController.PutBackInHand(visuals));

			StatusWindow.Show(promise, false);

			// The bin becomes unavailable right after a drop, regardless of the outcome, until
			// OnTurnStarted sets it again.
			SetAvailable(false);
		}

		public void SetAvailable(bool available)
		{
			// The parameter shadows the field. Availability is forced false while Enabled is
			// false, so SetAvailable(true) then sets the animator bool to false.
			available = available && enabled;

			binAnimator.SetBool(availableBool, available);

			// The event fires only on a real change, and this.available still holds the old value
			// while handlers run.
			if (this.available != available)
			{
				if (OnAvailabilityChange != null)
					OnAvailabilityChange(available);

				this.available = available;
			}
		}
	}
}
