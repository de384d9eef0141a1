/*
 * Shows the cards of the deck being edited as a row of visualizers placed on slot positions, and
 * turns pointer gestures on them into deck edits. OnGameSceneStart builds one slot per deck
 * position. Display later puts each card visualizer on the slot that matches its sibling index, so
 * the slots must exist before Display runs. Initialize wires the DragSelector events: hovering a
 * card lifts a large preview, picking hands that preview to the window's pointer for dragging, and
 * a desktop left click removes the card. The fields changedCard, newIndex and removedIndex carry
 * the last edit into the next Display, so DeckCardCreated can animate the inserted or removed card
 * and shift its neighbours by one slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Pelsara.Mirage.UI.Windows.Collection
{

    public class ConstructDeckPanel : MonoBehaviour, IOnGameSceneStart
    {
        private ServiceReference<ICardCollectionManager> cardCollectionManager = new ServiceReference<ICardCollectionManager>();
        private ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>();
        private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();
        private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
        private ServiceReference<PlatformService> platformService = new ServiceReference<PlatformService>();

        [SerializeField]
        private LayoutGroup layoutGroup;

        [SerializeField]
        private GameObject prefabObject;

        [SerializeField]
        private GameObject slotPreview;

        [SerializeField]
        private Text cardAmountText;

        [SerializeField]
        private Color rightAmountColor;

        [SerializeField]
        private Color wrongAmountColor;

        [SerializeField]
        private DragSelector dragSelector;

        [SerializeField]
        private Image kingdomImage;

        [SerializeField]
        private Image[] backgroundImages;

        [SerializeField]
        private Transform exitAnimationNode;

        /// <summary>
        /// Deck cards in display order; indices from the DragSelector are positions in this list
        /// and in deckCards alike.
        /// </summary>
        private List<CollectionCard> cardsInDeck;

        private List<DeckCardVisualizer> deckCards;

        private List<Transform> slotPositions;

        /// <summary>
        /// Large preview lifted for the selected slot; it goes back to the visuals manager once it
        /// returns to its slot.
        /// </summary>
        private CardVisuals selectedCardVisuals;

        /// <summary>
        /// Last index passed to OnSelectItem, stored even when it is out of range;
        /// ReturnDraggedCard reads it.
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// Position of changedCard in the sorted list during a Display, or -1 when no card was
        /// added.
        /// </summary>
        private int newIndex = -1;

        /// <summary>
        /// Slot a card was picked from for dragging, or -1; a value here makes the next Display
        /// play the gap-closing animation.
        /// </summary>
        private int removedIndex = -1;

        private Sequence cardSequence;

        private string changedCard = string.Empty;

        private DeckEditWindow deckEditWindow;

        /// <summary>
        /// The id set here is matched against the sorted deck on the next Display and then cleared,
        /// so the insert animation plays only once.
        /// </summary>
        public string ChangedCard
        {
            set
            {
                changedCard = value;
            }
        }

        /// <summary>
        /// Must run before any pointer input, because the panel reacts only through these four
        /// DragSelector events.
        /// </summary>
        public void Initialize(DeckEditWindow window)
        {
            deckEditWindow = window;
            dragSelector.OnClickItemEvent += OnClickItem;
            dragSelector.OnSelectItemEvent += OnSelectItem;
            dragSelector.OnDeselectItemEvent += OnDeselectItem;
            dragSelector.OnItemPickedEvent += OnItemPicked;
        }

        public void OnGameSceneStart()
        {
            var deckSize = GeneralConfig.GetDeckSize();
            dragSelector.SetNumberOfItems(deckSize);

            slotPositions = new List<Transform>();
            for (int i = 0; i < deckSize; i++)
            {
                // Each slot is a copy of the template placed under the same parent, so that
                // parent's layout positions it; DeckCardCreated later reads those positions.
                var newSlot = Instantiate(slotPreview);
                newSlot.transform.SetParent(slotPreview.transform.parent, false);
                newSlot.SetActive(true);
                slotPositions.Add(newSlot.transform);
            }
        }

        public void Display(DeckTemplate deckTemplate)
        {
            // Forces the slot parent to lay out now, so slot localPositions are current when the
            // new visualizers are placed on them.
            LayoutRebuilder.ForceRebuildLayoutImmediate(slotPreview.transform.parent as RectTransform);

            cardAmountText.text = string.Format("{0} / {1}", deckTemplate.Count, GeneralConfig.GetDeckSize());
            // The counter uses rightAmountColor only when the card count equals the deck size
            // exactly; short and over-full decks both get wrongAmountColor.
            cardAmountText.color = deckTemplate.Count == GeneralConfig.GetDeckSize() ? rightAmountColor : wrongAmountColor;

            cardsInDeck = new List<CollectionCard>();
            for (int i = 0; i < deckTemplate.CardIds.Count; i++)
            {
                cardsInDeck.Add(cardCollectionManager.Reference.GetCard(deckTemplate.CardIds[i]));
            }

            // The sort has to come before the changedCard search, because newIndex must be the
            // card's position in the displayed order.
            cardsInDeck = cardsInDeck.Sort(CardElement.Cost, CardElement.Name);

            newIndex = -1;
            for (int i = 0; i < cardsInDeck.Count; i++)
            {
                // When the deck holds duplicates, only the first copy with that id is marked.
                if (cardsInDeck[i].CardId == changedCard)
                {
                    newIndex = i;
                    break;
                }
            }

            changedCard = string.Empty;

            var cardsToVisualize = cardsInDeck.Select(card => (IVisualizableAsCard)card).ToList();
            // A sequence still running from the previous Display is jumped to its end before a new
            // one collects this rebuild's tweens.
            if (cardSequence != null)
            {
                cardSequence.Complete();
            }
            cardSequence = DOTween.Sequence();
            // DeckCardCreated is the per-card callback and inserts its tweens into cardSequence,
            // which is played once population finishes.
            deckCards = layoutGroup.Populate<IVisualizableAsCard, DeckCardVisualizer>(cardsToVisualize, prefabObject, DeckCardCreated, true);

            cardSequence.Play();
            // Cleared only after Populate, so the callback passed to it can still read the pick
            // position.
            removedIndex = -1;
            kingdomImage.sprite = deckTemplate.Kingdom.GetVisuals().Icon;
            for (int i = 0; i < backgroundImages.Length; i++)
            {
                backgroundImages[i].color = deckTemplate.Kingdom.GetVisuals().DeckColor;
            }
        }

        /// <summary>
        /// Puts a new visualizer on the slot for its sibling index. If the last edit was a removal
        /// or an insert, it adds a From tween so the card slides into that slot from the
        /// neighbouring one; with neither edit the card just stays put.
        /// </summary>
        private void DeckCardCreated(DeckCardVisualizer deckCard)
        {
            var index = deckCard.transform.GetSiblingIndex();
            deckCard.transform.localPosition = slotPositions[index].localPosition;

            var slotPosition = deckCard.transform.localPosition;

            if (newIndex == -1 && removedIndex == -1)
            {
                return;
            }

            if (removedIndex != -1)
            {
                // Cards at or after the removed position start one slot to the right and slide
                // left. For example, with removedIndex 3, index 3 gets a raw delay of 1, so it
                // comes from slot 4 after 1 × 0.025 + 0.1 = 0.125 s. Index 1 waits |−1 × 0.025 +
                // 0.1| = 0.075 s and does not move.
                float delay = index + 1 - removedIndex;
                if (delay > 0f)
                {
                    slotPosition = slotPositions[index + 1].localPosition;
                }

                delay *= 0.025f;
                delay += 0.1f;
                deckCard.Fade(0.3f, 1f, 0.1f);
                cardSequence.Insert(Mathf.Abs(delay), deckCard.transform.DOLocalMove(slotPosition, 0.2f).From());
            }
            else
            {
                // The inserted card fades in from transparent while flying 280 units from the left
                // on desktop, or from above otherwise.
                if (index == newIndex)
                {
                    deckCard.SetAlpha(0f);
                    deckCard.Fade(0.3f, 1f, 0.1f);
                    var targetOffset = platformService.Reference.IsDesktop ? Vector3.left : Vector3.up;
                    cardSequence.Insert(0, deckCard.transform.DOLocalMove(deckCard.transform.localPosition + (targetOffset * 280), 0.6f).From().SetEase(Ease.InOutBack));
                }
                else
                {
                    // Cards after the insert start one slot to the left and slide right. For
                    // example, with newIndex 2, index 5 comes from slot 4 after 3 × 0.025 = 0.075
                    // s; cards before the insert only wait and do not move.
                    float delay = index - newIndex;
                    if (delay > 0f)
                    {
                        slotPosition = slotPositions[index - 1].localPosition;
                    }

                    delay *= 0.025f;
                    cardSequence.Insert(Mathf.Abs(delay), deckCard.transform.DOLocalMove(slotPosition, 0.2f).From());
                }
            }
        }

        /// <summary>
        /// Ignores indices outside the deck. On desktop a left click removes the card, a right
        /// click opens its info window and a middle click does nothing; on other platforms any
        /// click opens the info window.
        /// </summary>
        private void OnClickItem(PointerEventData pointerEventData, int index)
        {
            if (!cardsInDeck.IsIndexInRange(index))
            {
                return;
            }

            if (platformService.Reference.IsDesktop)
            {
                switch (pointerEventData.button)
                {
                    case PointerEventData.InputButton.Left:
                    {
                        // The card is kept in a local so the delayed callback still refers to it
                        // after the deck edit.
                        var card = cardsInDeck[index];
                        AnimateFromDeckToCollection(card.CardId);
                        OnDeselectItem(index);
                        deckEditWindow.RemoveCardFromDeck(cardsInDeck[index].CardId);
                        // After 0.15 s the matching card in the collection panel, if one is
                        // showing, plays its return effect.
                        Routine.WaitForSeconds(0.15f, () =>
                        {
                            var deckEditCollectionCard = deckEditWindow.CardsPanel.GetVisualizer(card);
                            if (deckEditCollectionCard != null)
                            {
                                deckEditCollectionCard.ReturnCard();
                            }
                        });
                        break;
                    }
                    
                    case PointerEventData.InputButton.Right:
                    {
                        OnDeselectItem(index);
                        CardInfoWindow.Show(cardsInDeck[index]);
                        dragSelector.ReleaseMouse();
                        break;
                    }
                    
                    case PointerEventData.InputButton.Middle:
                        break;
                }
            }
            else
            {
                CardInfoWindow.Show(cardsInDeck[index]);
            }
        }

        /// <summary>
        /// Plays the removal on a copy parented to exitAnimationNode, so the real visualizer can be
        /// rebuilt while the copy slides 300 units left, fades out and is destroyed after 0.3 s.
        /// </summary>
        private void AnimateFromDeckToCollection(string deckCardId)
        {
            var deckCardVisualizer = GetDeckCardVisualizer(deckCardId);
            var copy = Instantiate(deckCardVisualizer, exitAnimationNode);
            const float animTime = 0.3f;
            copy.SetAlpha(1f);
            copy.Fade(0.2f, 0f, 0.1f);
            copy.transform.DOLocalMove(copy.transform.localPosition + (Vector3.left * 300), animTime).SetEase(Ease.Flash);
            Routine.WaitForSeconds(animTime, () =>
            {
                Destroy(copy.gameObject);
            });
        }

        /// <summary>
        /// Lifts a large preview of the hovered card toward the selector's popup anchor at 1.4
        /// scale, 650 units to the left on desktop or upward otherwise. It dims the slot card to
        /// 0.4 alpha on desktop and hides it fully on other platforms.
        /// </summary>
        private void OnSelectItem(int index)
        {
            selectedIndex = index;
            if (index < 0 || index >= cardsInDeck.Count)
            {
                return;
            }

            selectedCardVisuals = visualsManager.Reference.GetCardVisuals(cardsInDeck[index], CardVisuals.Size.Big);
            selectedCardVisuals.ShowAt(deckCards[index].transform);
            var targetOffset = platformService.Reference.IsDesktop ? Vector3.left : Vector3.up;

            if (platformService.Reference.IsDesktop)
            {
                // On desktop the preview takes no pointer events itself.
                selectedCardVisuals.SetInteractable(false);
                selectedCardVisuals.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }

            selectedCardVisuals.AnimateTo(0.4f, dragSelector.SelectedPopupAnchor, targetOffset * 650, Vector3.one * 1.4f, false, CardVisuals.Size.None, 1f, Ease.OutQuad, false);
            var cardFade = platformService.Reference.IsDesktop ? 0.4f : 0f;
            deckCards[index].Fade(0.1f, cardFade, 0f);
        }

        private void OnDeselectItem(int index)
        {
            if (index < 0 || index >= cardsInDeck.Count)
            {
                return;
            }

            ResetSelectedCardToSlot(index);
        }

        /// <summary>
        /// Sends the preview back to its slot, shrinking it, and restores the slot card's alpha;
        /// does nothing when no preview has been created yet.
        /// </summary>
        private void ResetSelectedCardToSlot(int index)
        {
            if (selectedCardVisuals == null)
            {
                return;
            }

            selectedCardVisuals.AnimateTo(0.3f, deckCards[index].transform, scale: new Vector3(0.18f, 0.5f, 1f), ease: Ease.OutQuad);
            // Captured in a local because selectedCardVisuals may be replaced by a new selection
            // before the 0.3 s release fires.
            var copyCardVisuals = selectedCardVisuals;
            Routine.WaitForSeconds(0.3f, () => visualsManager.Reference.ReleaseCardVisuals(copyCardVisuals));
            deckCards[index].Fade(0.03f, 1f, 0.1f);
        }

        /// <summary>
        /// Relies on OnSelectItem having already created selectedCardVisuals. It hands that preview
        /// to the window's pointer as the dragged object and records the slot, so the next Display
        /// animates the gap closing.
        /// </summary>
        private void OnItemPicked(PointerEventData eventData, int index)
        {
            if (index < 0 || index >= cardsInDeck.Count)
            {
                return;
            }

            eventData.pointerDrag = selectedCardVisuals.gameObject;
            deckEditWindow.Pointer.StartDrag(selectedCardVisuals, eventData);
            removedIndex = index;
        }

        /// <summary>
        /// Undoes a pick: sends the preview back to the slot at selectedIndex, releases it after
        /// 0.3 s and brings the slot card in from 300 units away. It also clears removedIndex so no
        /// removal animation is left pending.
        /// </summary>
        public void ReturnDraggedCard()
        {
            var deckCardVisualizer = deckCards[selectedIndex];
            selectedCardVisuals.AnimateTo(
                0.4f,
                deckCardVisualizer.transform,
                scale: new Vector3(0.18f, 0.5f, 1f),
                ease: Ease.OutExpo
            );

            var copyCardVisuals = selectedCardVisuals;
            Routine.WaitForSeconds(0.3f, () => visualsManager.Reference.ReleaseCardVisuals(copyCardVisuals));

            deckCardVisualizer.SetAlpha(0f);
            deckCardVisualizer.Fade(0.3f, 1f, 0.1f);
            var targetOffset = platformService.Reference.IsDesktop ? Vector3.left : Vector3.up;
            deckCardVisualizer.transform.DOLocalMove(deckCardVisualizer.transform.localPosition + (targetOffset * 300), 0.6f).From().SetEase(Ease.InOutBack);
            removedIndex = -1;
        }

        /// <summary>
        /// Linear search that returns the first visualizer whose card has the given id, or null if
        /// none matches.
        /// </summary>
        public DeckCardVisualizer GetDeckCardVisualizer(string cardId)
        {
            for (int i = 0; i < deckCards.Count; i++)
            {
                if (deckCards[i].Item.CardId == cardId)
                {
                    return deckCards[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Empties the layout group that Display populated.
        /// </summary>
        public void Cleanup()
        {
            layoutGroup.Clear();
        }
    }
}
