/*
 * Drives the on-screen view of one card: it forwards pointer and drag input, fades and toggles
 * interaction on its canvas groups, and places the card either instantly or through a DOTween
 * sequence. Each input handler raises its own event when a listener is attached, and otherwise
 * passes the event up to the nearest ancestor that handles that kind of input. ShowAt places the
 * card at once, while AnimateTo tweens it and can add a tilt driven by the card's velocity.
 * Changes of size, graphics availability and finished animations notify child IOnCardVisualsChange
 * components, which are gathered once in OnCreate, so OnCreate must run before any notification.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Pelsara.Framework.Time;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Framework.Core.ServiceLocator;
using Scripts.Implementation.Graphics.CardVisualization;

namespace Pelsara.Mirage.UI.Visualizers
{
    /// <summary>
    /// Attaching any delegate to one of the events makes the card keep that input, because the
    /// ancestor fallback for that event only runs while the event has no listeners.
    /// </summary>
    public class CardVisuals : DataVisualizer<IVisualizableAsCard>, 
        IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// None means no size has been chosen, and ShowAt and AnimateTo read it as leaving the
        /// current size alone.
        /// </summary>
        public enum Size
        {
            None,
            Small,
            Big
        }

        /// <summary>
        /// Alpha reads element 0, so at least one group must be assigned, while fades and
        /// interactivity are applied to every group.
        /// </summary>
        [SerializeField]
        private CanvasGroup[] canvasGroups;

        /// <summary>
        /// Smooth time in seconds for the SmoothDamp trail used by the tilt, so a larger value
        /// makes the trail lag more and the tilt stronger.
        /// </summary>
        [SerializeField]
        private float cardAnimationSmoothness = 0.1f;

        [SerializeField]
        private Transform hitBox;

        [SerializeField]
        private OutlineDisplay outline;

        /// <summary>
        /// Only one move sequence runs at a time, because AnimateTo kills the previous one and
        /// OnRelease kills the current one.
        /// </summary>
        private DG.Tweening.Sequence animateToParentTween;
        private IOnCardVisualsChange[] cardVisualsChangeVisualizers;
        /// <summary>
        /// Tilt routine, stopped on initialize, on release, by a non-physics AnimateTo, or before a
        /// new tilt starts.
        /// </summary>
        private Routine rotationAnimation;
        private Size currentSize = Size.None;
        private bool availableGraphics = true;
        private ServiceReference<VisualsManager> visualsManager;

        public event System.Action<CardVisuals, PointerEventData> OnBeginDragEvent;
        /// <summary>
        /// Raised only when a drag begins with downward motion stronger than sideways motion and
        /// this event has a listener.
        /// </summary>
        public event System.Action<CardVisuals, PointerEventData> OnBeginDragDownEvent;
        public event System.Action<CardVisuals, PointerEventData> OnDragEvent;
        public event System.Action<CardVisuals, PointerEventData> OnEndDragEvent;
        public event System.Action<CardVisuals, PointerEventData> OnPointerClickEvent;
        public event System.Action<CardVisuals, PointerEventData> OnPointerDownEvent;
        public event System.Action<CardVisuals, PointerEventData> OnPointerUpEvent;
        public event System.Action<CardVisuals, PointerEventData> OnPointerEnterEvent;
        public event System.Action<CardVisuals, PointerEventData> OnPointerExitEvent;

        public OutlineDisplay Outline => outline;
        public Size CurrentSize => currentSize;
        /// <summary>
        /// Mid-fade this returns the value being tweened, not the target.
        /// </summary>
        public float Alpha => canvasGroups[0].alpha;
        public bool AvailableGraphics => availableGraphics;

        protected override void OnCreate()
        {
            // Inactive children are included, but the list is gathered only once, so components
            // added later are never notified.
            cardVisualsChangeVisualizers = GetComponentsInChildren<IOnCardVisualsChange>(true);
            DispatchCardVisualsChange();
        }

        protected override void OnInitialize(IVisualizableAsCard item)
        {
            // A newly shown item starts upright with no leftover tilt.
            transform.localRotation = Quaternion.identity;

            if (rotationAnimation != null)
                rotationAnimation.Stop();
        }

        protected override void OnReset()
        {
            availableGraphics = true;
            // This fades to full over 0.1 seconds rather than setting the value instantly.
            SetAlpha(1f);
            SetInteractable(true);
            // Size is cleared without a notification, so the next SetGraphicsSize with a real size
            // always notifies.
            currentSize = Size.None;
        }

        protected override void OnRelease()
        {
            if (rotationAnimation != null)
                rotationAnimation.Stop();

            if (animateToParentTween != null)
                animateToParentTween.Kill();
        }

        public void SetInteractable(bool interactable)
        {
            // Turning off blocksRaycasts together with interactable lets pointer input pass
            // through a disabled card to whatever lies beneath it.
            for (int i = 0; i < canvasGroups.Length; i++)
            {
                CanvasGroup canvas = canvasGroups[i];
                canvas.interactable = interactable;
                canvas.blocksRaycasts = interactable;
            }
        }

        public void SetAlpha(float alpha, float duration = 0.1f)
        {
            for (int i = 0; i < canvasGroups.Length; i++)
            {
                CanvasGroup canvas = canvasGroups[i];
                // Completing the running fade first stops two fades on the same group from
                // competing.
                canvas.DOKill(true);
                canvas.DOFade(alpha, duration);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A release that ends a drag is not treated as a click.
            if (!eventData.dragging)
                DispatchPointerClickEvent(eventData);
        }

        private void DispatchPointerClickEvent(PointerEventData eventData)
        {
            if (OnPointerClickEvent != null)
                OnPointerClickEvent(this, eventData);
            else
            {
                // The walk starts at this card's parent and gives the event only to the first
                // ancestor that has a handler. If no ancestor has one, the event is dropped.
                Transform parent = transform;
                while (parent.parent != null)
                {
                    parent = parent.parent;
                    IPointerClickHandler parentHandler = parent.GetComponent<IPointerClickHandler>();
                    if (parentHandler != null)
                    {
                        parentHandler.OnPointerClick(eventData);
                        break;
                    }
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (OnPointerDownEvent != null)
                OnPointerDownEvent(this, eventData);
            else
            {
                // Same bubbling as for clicks, applied to pointer down.
                Transform parent = transform;
                while (parent.parent != null)
                {
                    parent = parent.parent;
                    IPointerDownHandler parentHandler = parent.GetComponent<IPointerDownHandler>();
                    if (parentHandler != null)
                    {
                        parentHandler.OnPointerDown(eventData);
                        break;
                    }
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (OnPointerUpEvent != null)
                OnPointerUpEvent(this, eventData);
            else
            {
                // Same bubbling as for clicks, applied to pointer up.
                Transform parent = transform;
                while (parent.parent != null)
                {
                    parent = parent.parent;
                    IPointerUpHandler parentHandler = parent.GetComponent<IPointerUpHandler>();
                    if (parentHandler != null)
                    {
                        parentHandler.OnPointerUp(eventData);
                        break;
                    }
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // For a delta of (1, -5), -5 < -1 holds and the down event fires. For (4, -3), -3 < -4
            // fails and the normal path runs, as it does for (0, 0). A downward drag with no down
            // listener also takes the normal path.
            if (eventData.delta.y < -Mathf.Abs(eventData.delta.x) && OnBeginDragDownEvent != null)
                OnBeginDragDownEvent(this, eventData);
            else
                DispatchOnBeginDragEvent(eventData);
        }

        private void DispatchOnBeginDragEvent(PointerEventData eventData)
        {
            if (OnBeginDragEvent != null)
                OnBeginDragEvent(this, eventData);
            else
            {
                // Same bubbling as for clicks, applied to the start of a drag.
                Transform parent = transform;
                while (parent.parent != null)
                {
                    parent = parent.parent;
                    IBeginDragHandler parentHandler = parent.GetComponent<IBeginDragHandler>();
                    if (parentHandler != null)
                    {
                        parentHandler.OnBeginDrag(eventData);
                        break;
                    }
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            DispatchOnDragEvent(eventData);
        }

        private void DispatchOnDragEvent(PointerEventData eventData)
        {
            if (OnDragEvent != null)
                OnDragEvent(this, eventData);
            else
            {
                // Same bubbling as for clicks, applied to drag updates.
                Transform parent = transform;
                while (parent.parent != null)
                {
                    parent = parent.parent;
                    IDragHandler parentHandler = parent.GetComponent<IDragHandler>();
                    if (parentHandler != null)
                    {
                        parentHandler.OnDrag(eventData);
                        break;
                    }
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            DispatchOnEndDragEvent(eventData);
        }

        private void DispatchOnEndDragEvent(PointerEventData eventData)
        {
            if (OnEndDragEvent != null)
                OnEndDragEvent(this, eventData);
            else
            {
                // Same bubbling as for clicks, applied to the end of a drag.
                Transform parent = transform;
                while (parent.parent != null)
                {
                    parent = parent.parent;
                    IEndDragHandler parentHandler = parent.GetComponent<IEndDragHandler>();
                    if (parentHandler != null)
                    {
                        parentHandler.OnEndDrag(eventData);
                        break;
                    }
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            DispatchOnPointerEnterEvent(eventData);
        }

        private void DispatchOnPointerEnterEvent(PointerEventData eventData)
        {
            if (OnPointerEnterEvent != null)
                OnPointerEnterEvent(this, eventData);
            else
            {
                // Same bubbling as for clicks, applied to pointer enter.
                Transform parent = transform;
                while (parent.parent != null)
                {
                    parent = parent.parent;
                    IPointerEnterHandler parentHandler = parent.GetComponent<IPointerEnterHandler>();
                    if (parentHandler != null)
                    {
                        parentHandler.OnPointerEnter(eventData);
                        break;
                    }
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            DispatchOnPointerExitEvent(eventData);
        }

        private void DispatchOnPointerExitEvent(PointerEventData eventData)
        {
            if (OnPointerExitEvent != null)
                OnPointerExitEvent(this, eventData);
            else
            {
                // Same bubbling as for clicks, applied to pointer exit.
                Transform parent = transform;
                while (parent.parent != null)
                {
                    parent = parent.parent;
                    IPointerExitHandler parentHandler = parent.GetComponent<IPointerExitHandler>();
                    if (parentHandler != null)
                    {
                        parentHandler.OnPointerExit(eventData);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Requires OnCreate to have filled the list, and passes this card to every collected
        /// child.
        /// </summary>
        public void DispatchCardVisualsChange()
        {
            for (int i = 0; i < cardVisualsChangeVisualizers.Length; i++)
                cardVisualsChangeVisualizers[i].OnCardVisualsChange(this);
        }

        public void SetGraphicsSize(Size size)
        {
            // Setting the same size again sends no notification.
            if (currentSize == size)
                return;

            currentSize = size;
            DispatchCardVisualsChange();
        }

        public void SetAvailableGraphics(bool available)
        {
            if (availableGraphics == available)
                return;

            availableGraphics = available;
            DispatchCardVisualsChange();
        }

        public CardVisuals Duplicate()
        {
            // A new view of the same item is requested at Small. Its size is then set from this
            // card's size, unless this card's size is None, in which case Small stays.
            CardVisuals visualsDuplicate = visualsManager.Reference.GetCardVisuals(Item, Size.Small);
            // The copy takes the same parent and local transform, with the x scale applied
            // uniformly. It fades toward this card's current alpha over 0.1 seconds.
            visualsDuplicate.ShowAt(transform.parent, transform.localPosition, transform.localScale.x, transform.localRotation, graphicsSize: currentSize, alpha: Alpha);
            return visualsDuplicate;
        }

        public void ShowAt(Transform parent = null, Vector3 offset = default, float scale = 1, Quaternion rotation = default, bool keepPosition = false, bool keepScale = false, bool keepRotation = false, Size graphicsSize = Size.None, float alpha = 1)
        {
            // The world position is kept while changing parent, so with keepPosition the card
            // stays where it appears on screen. The other local values are overwritten unless
            // their keep flag is set.
            if (parent != null)
                transform.SetParent(parent, true);

            if (!keepPosition)
                transform.localPosition = offset;

            if (!keepRotation)
                transform.localRotation = rotation;

            if (!keepScale)
                transform.localScale = Vector3.one * scale;

            // The card is activated before its size is set and its fade starts, so the fade tween
            // runs on an active object.
            gameObject.SetActive(true);

            if (graphicsSize != Size.None)
                SetGraphicsSize(graphicsSize);

            // The alpha is always faded toward the given value, which defaults to 1.
            SetAlpha(alpha);
        }

        private IEnumerator UpdateVisualsAfterDelay()
        {
            // Waits 0.1 seconds of scaled time, so children refresh once early in a move and again
            // when it completes.
            yield return new WaitForSeconds(0.1f);
            DispatchCardVisualsChange();
        }

        /// <summary>
        /// A null offset moves the card to the local origin and a null scale moves it to one. An
        /// alpha of -1 leaves the fade alone. The returned sequence lets callers chain steps or
        /// wait for the move.
        /// </summary>
        public DG.Tweening.Sequence AnimateTo(float duration, Transform newParent = null, Vector3? offset = null, Vector3? scale = null, bool rotationPhysics = true, Size graphicsSize = Size.None, float alpha = -1f, DG.Tweening.Ease ease = DG.Tweening.Ease.OutQuad, bool lockHitbox = false)
        {
            // The world position is kept while changing parent, so the tween starts from where the
            // card currently appears.
            if (newParent != null)
                transform.SetParent(newParent, true);

            // Killing the previous sequence stops two sequences from fighting over the same
            // transform.
            if (animateToParentTween != null)
                animateToParentTween.Kill();

            if (lockHitbox)
            {
                // The hit box is tweened from its own world position to that same position. This
                // holds it in place in world space while its parent card moves.
                hitBox.DOMove(hitBox.transform.position, duration);
                hitBox.transform.localScale = Vector3.one;

                if (scale != null)
                    hitBox.transform.localScale = transform.localScale;
            }

            animateToParentTween = DG.Tweening.DOTween.Sequence();
            // Joined tweens all start together and run in parallel for the whole duration.
            animateToParentTween.Join(transform.DOLocalMove(offset == null ? Vector3.zero : offset.Value, duration).SetEase(ease));
			animateToParentTween.Join(transform.DOScale(scale == null ? Vector3.one : scale.Value, duration).SetEase(ease));

			// Without physics the card rotates back to zero, and any running tilt is stopped
			// below.
			if (!rotationPhysics)
                animateToParentTween.Join(transform.DOLocalRotate(Vector3.zero, duration).SetEase(ease));

            // -1 means leave alpha unchanged, so any other value fades every group as part of the
            // sequence.
            if (alpha != -1f)
            {
                for (int i = 0; i < canvasGroups.Length; i++)
                {
                    CanvasGroup canvas = canvasGroups[i];
                    animateToParentTween.Join(canvas.DOFade(alpha, duration));
                }
            }

            // A sequence killed with DOTween's default Kill skips OnComplete. An interrupted move
            // therefore leaves the hit box unreset and sends no final notification.
            animateToParentTween.OnComplete(() => 
            {
                if (!lockHitbox)
                {
                    hitBox.transform.localScale = Vector3.one;
					hitBox.transform.localPosition = Vector3.zero;
                }

                DispatchCardVisualsChange(); 
            });

            animateToParentTween.Play();
            StartCoroutine(UpdateVisualsAfterDelay());

            if (rotationPhysics)
                RotateTransformOnVelocity(duration);
            else if (rotationAnimation != null)
                rotationAnimation.Stop();

            // The size is applied after the tween has started, so its notification happens
            // immediately and not at the end.
            if (graphicsSize != Size.None)
                SetGraphicsSize(graphicsSize);

            return animateToParentTween;
        }

        public void ReleaseVisuals()
        {
            visualsManager.Reference.ReleaseCardVisuals(this);
        }

        /// <summary>
        /// A smoothed copy of the position trails the real one, and the gap sets the tilt. For a
        /// gap of x = 0.5, the y and z angles are 5° and 3.5°. For a gap of y = 0.2, the x angle is
        /// -2°.
        /// </summary>
        private void RotateTransformOnVelocity(float duration)
        {
            // Starting the trail at the current position makes the first frame's gap zero, so the
            // card does not jump.
            Vector3 cardSmoothPosition = transform.position;
            Vector3 cardSmoothPositionVelocity = Vector3.zero;

            // The timer keeps the tilt running for at least the move's duration, even while the
            // gap is small early on.
            Timer timer = Timer.StartTimer(duration);

            if (rotationAnimation != null)
                rotationAnimation.Stop();

            rotationAnimation = Routine.Update(() =>
            {
                cardSmoothPosition = Vector3.SmoothDamp(cardSmoothPosition, transform.position, ref cardSmoothPositionVelocity, cardAnimationSmoothness);
                Vector3 diff = transform.position - cardSmoothPosition;
                transform.localRotation = Quaternion.Euler(new Vector3(-diff.y * 10f, diff.x * 10f, diff.x * 7f));

                // After the duration, the tilt ends once the gap is under 0.1 units (a squared
                // length under 0.01), and the card snaps upright.
                if (timer.IsFinished && diff.sqrMagnitude < 0.01f)
                {
                    transform.localRotation = Quaternion.identity;
                    rotationAnimation.Stop();
                }
            });
        }
    }
}
