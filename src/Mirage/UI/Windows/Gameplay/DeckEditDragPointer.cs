/*
 * Makes this transform follow the pointer while a card is dragged, and the card is animated to sit
 * on it, so the card tracks the mouse or first touch across the parent rect's plane. StartDrag
 * subscribes to the card's drag and end-drag events. Each drag event re-projects the pointer and
 * raises OnCardDrag. End-drag or CancelDrag raises OnCardDragEnd and unsubscribes. A per-frame
 * routine tilts the transform by how far it leads a smoothed copy of its position, and
 * OnWindowInitialized must run first because projection needs the parent RectTransform.
 */
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Visualizers;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class DeckEditDragPointer : MonoBehaviour, IOnWindowInitialized, IOnWindowHide
    {
        public event Action<PointerEventData, CardVisuals> OnCardDragBegin;
        public event Action<PointerEventData, CardVisuals> OnCardDragEnd;
        public event Action<PointerEventData, CardVisuals> OnCardDrag;

        [SerializeField]
        private AudioGroup startDragSound;

        [SerializeField]
        private float pointerRotationSmoothness = 0.1f;

        private ServiceReference<IWindowService> windowService;

        private CardVisuals draggedCard;
        private RectTransform parentRectTransform;

        private Vector3 pointerSmoothPosition;
        private Vector3 smoothPointerVelocity;

        /// <summary>
        /// With no touches this yields a default Touch, whose phase is Began, so GetPointerPosition
        /// falls back to the mouse.
        /// </summary>
        private Touch CurrentTouch =>
            Input.touchCount == 0 ? new Touch() : Input.GetTouch(0);

        private Routine cardPhysicsUpdate;

        public void OnWindowInitialized(Window window)
        {
            parentRectTransform = transform.parent.GetComponent<RectTransform>();
        }

        public void OnWindowHide()
        {
            if (draggedCard != null)
                CancelDrag();
        }

        public void StartDrag(CardVisuals visuals, PointerEventData pointerData)
        {
            if (startDragSound != null)
                startDragSound.PlayRandom();

            draggedCard = visuals;

            var dragPosition = GetPointerPosition();
            SetPointerPosition(dragPosition);

            // Starting the smoothed position at the new pointer position gives zero lag, so the
            // card begins untilted instead of swinging from where the last drag ended.
            pointerSmoothPosition = transform.position;

            AnimateToTransform(visuals);

            draggedCard.OnDragEvent += OnCardDragEvent;
            draggedCard.OnEndDragEvent += OnCardEndDragEvent;

            cardPhysicsUpdate = Routine.Update(this, UpdateCardPhysics);

            DispatchOnCardDragBegin(pointerData);
        }

        public void AnimateToTransform(CardVisuals visuals)
        {
            // The card eases over 0.2 seconds onto this transform, offset 280 units up, scaled to
            // 0.8 and switched to big graphics.
            visuals.AnimateTo(0.2f, transform, Vector3.up * 280f,
                Vector3.one * 0.8f, graphicsSize: CardVisuals.Size.Big,
                ease: Ease.OutQuad);

        }

        private void OnCardDragEvent(CardVisuals visuals, PointerEventData pointerData)
        {
            var dragPosition = GetPointerPosition();
            SetPointerPosition(dragPosition);

            DispatchOnCardDrag(pointerData);
        }

        private void SetPointerPosition(Vector3 dragPosition)
        {
            RectTransformUtility.ScreenPointToWorldPointInRectangle(
                parentRectTransform, dragPosition, windowService.Reference.UICamera,
                out var raycastPosition);

            transform.position = raycastPosition;
        }

        private void OnCardEndDragEvent(CardVisuals visuals, PointerEventData pointerData)
        {
            // End is dispatched before cleanup because DispatchOnCardDragEnd does nothing once
            // draggedCard is null.
            DispatchOnCardDragEnd(pointerData);
            DragCleanup();
        }

        private void DragCleanup()
        {
            if (cardPhysicsUpdate != null)
            {
                // The local copy keeps a drag started during the 0.5 second delay, which reassigns
                // the field, from having its own routine stopped, and the delay gives the tilt
                // time to settle back to level.
                var cardPhysicsCopy = cardPhysicsUpdate;
                Routine.WaitForSeconds(0.5f, () => cardPhysicsCopy.Stop());
            }

            if (draggedCard != null)
            {
                draggedCard.OnDragEvent -= OnCardDragEvent;
                draggedCard.OnEndDragEvent -= OnCardEndDragEvent;

                draggedCard = null;
            }
        }

        private void UpdateCardPhysics()
        {
            pointerSmoothPosition = Vector3.SmoothDamp(pointerSmoothPosition,
                transform.position, ref smoothPointerVelocity, pointerRotationSmoothness);

            // The smoothed position lags the pointer, so the gap reflects recent motion: a delta
            // of (2, 0, 0) gives Euler angles (0, -24, 10), and the tilt returns to zero once the
            // pointer stops.
            var deltaPosition = transform.position - pointerSmoothPosition;
            var targetRotation = Quaternion.Euler(new Vector3(
                deltaPosition.y * 15f, -deltaPosition.x * 12f, deltaPosition.x * 5f));
            transform.rotation = targetRotation;
        }

        public void CancelDrag()
        {
            // Subscribers receive null pointer data here, unlike an end-drag coming from the card.
            DispatchOnCardDragEnd(null);
            DragCleanup();
        }

        private Vector3 GetPointerPosition()
        {
            var currentTouch = CurrentTouch;
            var dragPosition = Input.mousePosition;

            if (currentTouch.phase == TouchPhase.Moved ||
                currentTouch.phase == TouchPhase.Stationary)
            {
                // A touch at (500, 300) with radius 30 is read as (500, 350), which lifts the drag
                // point above the fingertip.
                dragPosition = currentTouch.position + Vector2.up *
                    (currentTouch.radius + 20f);
            }

            return dragPosition;
        }

        private void DispatchOnCardDragBegin(PointerEventData pointerData)
        {
            OnCardDragBegin?.Invoke(pointerData, draggedCard);
        }

        private void DispatchOnCardDragEnd(PointerEventData pointerData)
        {
            if (draggedCard == null)
                return;

            OnCardDragEnd?.Invoke(pointerData, draggedCard);
        }

        private void DispatchOnCardDrag(PointerEventData pointerData)
        {
            OnCardDrag?.Invoke(pointerData, draggedCard);
        }

        private void OnApplicationFocus(bool paused)
        {
            // The parameter is ignored, so gaining focus cancels the drag just as losing it does.
            if (draggedCard != null)
                CancelDrag();
        }

        private void OnApplicationPause(bool paused)
        {
            if (draggedCard != null)
                CancelDrag();
        }
    }
}
