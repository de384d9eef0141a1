/*
 * Shows a collection card in the deck editor, either in its normal draggable state or greyed out
 * with an "in deck" banner when the current deck already holds its card id. Which drag event of
 * the card visuals starts a drag depends on the serialized direction: the plain begin-drag event
 * when vertical, the drag-down event otherwise. Every path that subscribes or unsubscribes
 * OnBeginCardDrag uses that same choice. Starting a drag unsubscribes the handler, hides the card,
 * shows a trail background and forwards the event through OnBeginDragEvent. ReturnCard then makes
 * the card available and draggable again, and SetInDeckVisuals locks it once it is placed.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class DeckEditCollectionCard : CollectionCardVisualizer
    {
        /// <summary>
        /// Raised with the dragged visuals and pointer data once a drag passes the pointer check in
        /// OnBeginCardDrag.
        /// </summary>
        public event Action<CardVisuals, PointerEventData> OnBeginDragEvent;

        [SerializeField]
        private GameObject background;

        [SerializeField]
        private CanvasGroup inDeckSign;

        /// <summary>
        /// Selects which drag event on the card visuals is listened to, and every subscribe and
        /// unsubscribe below branches on it.
        /// </summary>
        [SerializeField]
        private DeckEditWindow.Directions direction;

        /// <summary>
        /// The deck checked in OnDisplay; while null, every card counts as not in the deck.
        /// </summary>
        private DeckTemplate deckTemplate;

        public void SetDeck(DeckTemplate deckTemplate)
        {
            this.deckTemplate = deckTemplate;
        }

        protected override void OnReset()
        {
            base.OnReset();

            // Clearing outside subscribers stops a pooled instance from calling listeners of its
            // previous use.
            OnBeginDragEvent = null;
            MouseOverPop = false;

            if (direction == DeckEditWindow.Directions.Vertical)
            {
                cardVisuals.OnBeginDragEvent -= OnBeginCardDrag;
            }
            else
            {
                cardVisuals.OnBeginDragDownEvent -= OnBeginCardDrag;
            }
        }

        private void HideBanner()
        {
            // The banner is only deactivated after it has faded to zero over 0.2 s.
            inDeckSign.DOFade(0f, 0.2f).OnComplete(() => inDeckSign.gameObject.SetActive(false));
        }

        /// <summary>
        /// Puts the card back into its draggable state, so it is the counterpart of the
        /// unsubscribing in OnBeginCardDrag and SetInDeckVisuals.
        /// </summary>
        private void SetCardAvailableOnReturnVisuals()
        {
            cardVisuals.gameObject.SetActive(true);
            cardVisuals.SetAvailableGraphics(true);
            // Drag trail
            background.SetActive(false);
            MouseOverPop = true;

            if (direction == DeckEditWindow.Directions.Vertical)
            {
                cardVisuals.OnBeginDragEvent += OnBeginCardDrag;
            }
            else
            {
                cardVisuals.OnBeginDragDownEvent += OnBeginCardDrag;
            }
        }

        public void ReturnCard()
        {
            HideBanner();

            SetCardAvailableOnReturnVisuals();

            // Alpha goes to 0 and then back to 1, with 0.1 and 0.15 as the second arguments, so
            // the card reappears after being hidden.
            cardVisuals.SetAlpha(0f, 0.1f);
            cardVisuals.SetAlpha(1f, 0.15f);
        }

        public void ReturnCard(CardVisuals animationVisuals)
        {
            // Reset parent
            var oldParent = animationVisuals.transform.parent;

            var localPos = animationVisuals.transform.localPosition; // current pos
            var localScale = animationVisuals.transform.localScale;
            // Together, the saved local position, local scale and parent rotation let the card be
            // measured at its slot and then put back where it was.
            var worldRot = animationVisuals.transform.parent.rotation; // save world rotation

            // Placing the card at the origin of the sub prefab with unit scale puts it exactly
            // where the slot shows a card, and the reparent below converts that spot into the old
            // parent's space.
            animationVisuals.transform.SetParent(cardVisualsSubPrefab.transform, false);
            animationVisuals.transform.localPosition = Vector3.zero;
            animationVisuals.transform.localScale = Vector3.one;
            //Reset parent rotation so worldRot won't be affected
            oldParent.rotation = Quaternion.identity;

            // prepare transform animation
            animationVisuals.transform.SetParent(oldParent, true);
            oldParent.rotation = worldRot;
            // newPos and newScale are the slot's spot in the old parent's space, measured while
            // that parent was unrotated; the parent's rotation was restored just before.
            var newPos = animationVisuals.transform.localPosition;

            animationVisuals.transform.localPosition = localPos;

            var newScale = animationVisuals.transform.localScale;

            animationVisuals.transform.localScale = localScale;
            // The card is tweened over 0.2 s from where it was to the slot.
            animationVisuals.AnimateTo(0.2f, null, newPos, newScale, false, CardVisuals.Size.None, -1f, Ease.OutQuad, false);

            // Hide banner

            HideBanner();

            // The 0.2 s wait matches the tween, so the animated copy is handed back to the visuals
            // manager only once it has arrived. The card then becomes available again.
            Routine.WaitForSeconds(0.2f, () => {
                animationVisuals.transform.SetParent(cardVisualsSubPrefab.transform);
                visualsManager.Reference.ReleaseCardVisuals(animationVisuals);
                SetCardAvailableOnReturnVisuals();
            });
        }

        protected override void OnDisplay()
        {
            base.OnDisplay();

            background.gameObject.SetActive(false);

            // A card counts as in the deck when the deck's card id list contains its template id.
            var inDeck = deckTemplate != null && deckTemplate.CardIds.Contains(Item.CardTemplate.Id);
            
            cardVisuals.SetAvailableGraphics(!inDeck);
            inDeckSign.gameObject.SetActive(inDeck);

            if (inDeck)
            {
                MouseOverPop = false;
                inDeckSign.alpha = 1f;
            }
            else
            {
                MouseOverPop = true;
                // Pub for drag events
                if (direction == DeckEditWindow.Directions.Vertical)
                {
                    // Removing before adding keeps a single subscription when OnDisplay runs more
                    // than once on the same instance.
                    cardVisuals.OnBeginDragEvent -= OnBeginCardDrag;
                    cardVisuals.OnBeginDragEvent += OnBeginCardDrag;
                }
                else
                {
                    cardVisuals.OnBeginDragDownEvent -= OnBeginCardDrag;
                    cardVisuals.OnBeginDragDownEvent += OnBeginCardDrag;
                }
            }
        }

        private void OnBeginCardDrag(CardVisuals visuals, PointerEventData eventData)
        {
            // Only starts dragging left moust button, pc specific
            if (Math.Abs(eventData.pointerId)>1)
            {
                return;
            }

            if (direction == DeckEditWindow.Directions.Vertical)
            {
                // Unsubscribing here allows one drag at a time, until ReturnCard subscribes the
                // handler again.
                cardVisuals.OnBeginDragEvent -= OnBeginCardDrag;
            }
            else
            {
                cardVisuals.OnBeginDragDownEvent -= OnBeginCardDrag;
            }

            // Drag trail
            background.SetActive(true);
            // Hide card while dragging
            cardVisuals.SetAvailableGraphics(false);

            if (OnBeginDragEvent != null)
                OnBeginDragEvent(visuals, eventData);
        }

        /// <summary>
        /// Locks the card after it has been placed in the deck: it no longer drags or pops on
        /// hover, and it is shown as unavailable.
        /// </summary>
        public void SetInDeckVisuals()
        {
            MouseOverPop = false;

            if (direction == DeckEditWindow.Directions.Vertical)
            {
                cardVisuals.OnBeginDragEvent -= OnBeginCardDrag;
            }
            else
            {
                cardVisuals.OnBeginDragDownEvent -= OnBeginCardDrag;
            }

            cardVisuals.gameObject.SetActive(true);
            cardVisuals.SetAvailableGraphics(false);
            // The trail background is hidden once the 0.2 s animation completes.
            cardVisuals.AnimateTo(0.2f, null, null, null, true, CardVisuals.Size.None, 1f, Ease.OutQuad, false).OnComplete(() => background.gameObject.SetActive(false));
            inDeckSign.gameObject.SetActive(true);
            inDeckSign.alpha = 0f;
            inDeckSign.DOFade(1f, 0.2f);
            // From() makes y 0 the start, so the banner slides from local y 0 back to its current
            // height while fading in.
            inDeckSign.transform.DOLocalMoveY(0, 0.2f).From();
        }
    }
}
