/*
 * Horizontal carousel of one card's five levels, taken from its template and sorted by level, and
 * driven by a PageSwipe. A fixed pool of 1 + 2 × surroundingCardCount visualizers is created at
 * window initialization and laid out at offsets −surroundingCardCount…+surroundingCardCount times
 * spacing. Each slot is bound to the level at index + offset, or hidden when that falls outside
 * the list. Page changes from the swipe animate every slot out and back in through a routine, with
 * dragging disabled meanwhile; the unanimated GoToIndex rebinds slots directly. The slot showing
 * the focused level is drawn at full size and the rest at unemphasizedCardSize. Card must be set
 * and Display called before members that read the level list run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Gameplay;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Collection.Carousel;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Pelsara.Mirage.UI.Windows.Collection
{
	public class CardInfoCollectionCarousel : MonoBehaviour, IOnWindowInitialized, IOnWindowShow
    {
        #region Deps
        
        private ServiceReference<GameDataService> gameData;
        private ServiceReference<IDeckManager> deckManager;
        private ServiceReference<PlatformService> platformService;
        
        #endregion
        #region Serialized Fields

        [SerializeField]
        private float spacing;

        /// <summary>
        /// With the default of 1 there are three slots, at offsets −1, 0 and +1.
        /// </summary>
        [SerializeField]
        private int surroundingCardCount = 1;

        /// <summary>
        /// Uniform scale of slots not showing the focused level; full size is 1.
        /// </summary>
        [SerializeField]
        private float unemphasizedCardSize = 0.75f;

        [SerializeField]
        private PageSwipe pageSwipe;

        [SerializeField]
        private SwipeFeedback swipeFeedback;

        [SerializeField]
        private Transform cardsRoot;

        [SerializeField]
        private GameObject prefabObject;

        [SerializeField]
        private AudioGroup swipeAudio;

        #endregion
        #region Fields

        private CollectionCard card;

        /// <summary>
        /// Zero-based page of the focused level. SetIndex and the animation routine set it before
        /// the swipe reports the change, which lets OnSelectedPageChanged skip it.
        /// </summary>
        private int index;
        private List<CollectionCard> collectionCards;

        /// <summary>
        /// Slot i always sits at offset i − surroundingCardCount from index.
        /// </summary>
        private List<CardInfoCardVisualizer> visualizers = new List< CardInfoCardVisualizer>();
        /// <summary>
        /// Remembers which slot was moved, so ResetFocusedCardParent restores the same one even if
        /// index changes in between.
        /// </summary>
        private CardInfoCardVisualizer reparentedCardVisualizer;
        /// <summary>
        /// Set by Display and cleared by Reset; Reset does nothing when nothing is displayed.
        /// </summary>
        private bool isDisplaying;
        
        #endregion
        #region Properties

        /// <summary>
        /// Write-only. A new card does not rebuild collectionCards until Display is called,
        /// although CurrentCardLevelIndex reflects it at once.
        /// </summary>
        public CollectionCard Card
        {
            set
            {
                card = value;
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        public int Count
        {
            get
            {
                return collectionCards.Count;
            }
        }

        /// <summary>
        /// For surroundingCardCount = 2: 1 + 2 × 2 = 5 slots.
        /// </summary>
        public int CardVisualsCountMax
        {
            get
            {
                return 1 + surroundingCardCount * 2;
            }
        }

        public int StartIndex
        {
            get
            {
                return CurrentCardLevelIndex;
            }
        }

        /// <summary>
        /// Levels are one-based and pages zero-based, so level 3 maps to index 2.
        /// </summary>
        public int CurrentCardLevelIndex
        {
            get
            {
                return card.Level - 1;
            }
        }
        
        /// <summary>
        /// Slot bound to this card id at level Index + 1; null when no active binding matches.
        /// </summary>
        private CardInfoCardVisualizer focusedCardVisualizer
        {
            get
            {
                return visualizers.FirstOrDefault (v => v.Item != null && v.Item.CardId == card.CardId && v.Item.Level == Index + 1);
            }
        }

        #endregion
        #region Events

        public void OnWindowShow ()
        {
        }

        public void OnWindowInitialized (Window window)
        {
            CreateVisualizerGrid();
			pageSwipe.OnSelectedPageChanged += OnSelectedPageChanged;
            swipeFeedback.SetPageSwipe (pageSwipe);
		}

        public void Reset ()
        {
            if (!isDisplaying)
            {
                return;
            }

            isDisplaying = false;

            for (int i = 0; i < visualizers.Count; i++)
            {
                var visualizer = visualizers[i];
                visualizer.Reset ();

                visualizer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns early when the swipe reports a page this class has already moved to. This
        /// happens after SetIndex, or after the routine changes index and then emits.
        /// </summary>
        protected virtual void OnSelectedPageChanged (int previousPageNumber, int pageNumber)
        {
            if (previousPageNumber == pageNumber || Index == pageNumber)
            {
                return;
            }

            AnimatePageIn (previousPageNumber, pageNumber);
        }

        private void AnimatePageIn (int previousPageNumber, int pageNumber)
        {
            Routine.Start (AnimatePageInEnumerator (previousPageNumber, pageNumber));
        }
        
        /// <summary>
        /// The unanimated path rebinds slots immediately, then moves the swipe. The animated path
        /// only moves the swipe and animates only if the resulting page-change notification reaches
        /// OnSelectedPageChanged.
        /// </summary>
        public void GoToIndex (int index, bool hideOthers, bool animated = true, bool emitEvent = false)
        {
            if (!animated)
            {
                SetIndex (index, hideOthers);
                pageSwipe.SetPage (index, emitEvent);
            }
            else
            {
                pageSwipe.SetPage (index, emitEvent);
            }
        }

        /// <summary>
        /// Example with surroundingCardCount 1 and index 0: slot 0 maps to −1 and is hidden, slot 1
        /// shows level list entry 0, and slot 2 shows entry 1.
        /// </summary>
        private void SetIndex (int index, bool hideOthers)
        {
            this.index = index;

            // Show or hide the cards in the visualizer grid, going backwards.
            for (int i = visualizers.Count - 1; i >= 0; i--)
            {
                CardInfoCardVisualizer visualizer = visualizers[i];

                int offset = -surroundingCardCount + i;
                int cardIndex = index + offset;

                if (cardIndex < 0 || cardIndex >= Count)
                {
                    visualizer.gameObject.SetActive(false);
                }
                else
                {
                    CollectionCard targetCard = collectionCards[cardIndex];

                    visualizer.gameObject.SetActive(true);

                    visualizer.Reset ();

                    visualizer.Initialize(targetCard);

                    visualizer.Display ();

                    // With hideOthers every level except the card's current one fades out.
                    // Otherwise a previously faded slot fades back in, and any other slot is shown
                    // directly.
                    if (hideOthers && cardIndex != CurrentCardLevelIndex)
                    {
                        visualizer.FadeOut ();
                    }
                    else if (visualizer.IsFadedOut)
                    {
                        visualizer.FadeIn ();
                    }
                    else
                    {
                        visualizer.Show ();
                    }

                    OnDisplayCard (visualizer, targetCard);
                }
            }
        }

        public void EnableDrag ()
        {
            pageSwipe.Activate ();
        }

        public void DisableDrag ()
        {
            pageSwipe.Deactivate ();
        }

        /// <summary>
        /// index is updated first so that OnDisplayCard compares levels against the new page.
        /// Moving to a higher page sends cards out to the left and brings them in from the right.
        /// The first pass starts out-animations staggered by 0.01 s and keeps their routines. The
        /// second pass waits on each one before rebinding and animating that slot in.
        /// </summary>
        private IEnumerator AnimatePageInEnumerator (int previousIndex, int newIndex)
        {
            DisableDrag ();

            index = newIndex;

            var waitRoutines = new Routine[visualizers.Count];

            bool exitLeft = previousIndex < newIndex;

            for (int i = visualizers.Count -1; i >= 0; i--)
            {
                CardInfoCardVisualizer visualizer = visualizers[i];

                if (visualizer.gameObject.activeSelf)
                {
                    waitRoutines[i] = visualizer.AnimateOut (exitLeft);

                    OnHideCard (visualizer, card);

                    // Small stagger between successive slots leaving.
                    yield return new WaitForSeconds (0.01f);
                }
            }

            if (swipeAudio != null)
                swipeAudio.PlayRandom();

            for (int i = visualizers.Count -1; i >= 0; i--)
            {
                yield return waitRoutines[i];

                var visualizer = visualizers[i];

                int offset = -surroundingCardCount + i;
                int cardIndex = index + offset;

                visualizer.gameObject.SetActive(true);

                visualizer.Reset ();

                if (cardIndex >= 0 && cardIndex < Count)
                {
                    CollectionCard targetCard = collectionCards[cardIndex];

                    visualizer.Initialize(targetCard);

                    OnDisplayCard (visualizer, targetCard);
                }
                else
                {
                    visualizer.gameObject.SetActive(false);
                }

                visualizer.Display ();

                visualizer.AnimateIn (!exitLeft);
            }

            EnableDrag ();
        }

        private void OnHideCard (CardInfoCardVisualizer visualizer, CollectionCard card)
        {
            // Kills running tweens so the shrink does not fight an earlier scale tween.
            visualizer.transform.DOKill ();
            visualizer.transform.DOScale (Vector3.one * unemphasizedCardSize, 0.5f);
        }

        protected void OnDisplayCard (CardInfoCardVisualizer visualizer, CollectionCard card)
        {
            // The slot shows the focused level when its card's level equals Index + 1.
            bool isSameLevel = card.Level == Index + 1;

            if (!isSameLevel)
            {
                // Non-focused slots snap to the reduced size without a tween.
                visualizer.transform.localScale = Vector3.one * unemphasizedCardSize;
            }
            else
            {
                visualizer.transform.DOKill ();
                visualizer.transform.DOScale (Vector3.one, 0.5f);
            }
        }

        /// <summary>
        /// Builds the level list, then animates in from page −1, which is lower than any valid
        /// page, so cards arrive from the right. Then it sizes the swipe to the list, sets the page
        /// with an event, and gives the feedback one PageInfo(1) per level.
        /// </summary>
        public void Display ()
        {
            isDisplaying = true;

            collectionCards = GetCollection();
            AnimatePageIn (-1, StartIndex);

            pageSwipe.SetAmountOfPages (Count);
            pageSwipe.SetPage (Index, true);
            var pages = collectionCards.Select(list => new SwipeFeedback.PageInfo(1));
            swipeFeedback.SetPages (pages.ToList(), Index);
            
        }

        /// <summary>
        /// Empty when no card is set. Otherwise the template's collection cards for levels 1 to 5
        /// (i &lt; 6), sorted by the Level element.
        /// </summary>
        public List<CollectionCard> GetCollection ()
        {
            List<CollectionCard> collection = new List<CollectionCard>();

            if (card == null)
            {
                return collection;
            }

           for (int i = 1; i < 6; i++)
           {
                collection.Add (card.CardTemplate.GetCollectionCard (i));
           }

           collection.Sort (CardElement.Level);

            return collection;
        }

        /// <summary>
        /// Each slot is instantiated under cardsRoot at x = offset × spacing and starts inactive.
        /// With spacing 300 and surroundingCardCount 1, positions are −300, 0 and 300. Each call
        /// appends another full set.
        /// </summary>
        private void CreateVisualizerGrid()
        {
            for (int i = 0; i < CardVisualsCountMax; i++)
            {
                int offset = -surroundingCardCount + i;
                GameObject newObject = Instantiate(prefabObject, cardsRoot);
                    newObject.transform.localScale = Vector3.one;

                newObject.transform.localPosition = new Vector3(offset * spacing, 0, 0);

                newObject.SetActive(false);

                var visualizer = newObject.GetComponent<CardInfoCardVisualizer>();
                    visualizer.Create();
                    visualizers.Add(visualizer);

                visualizer.OnCardClickedEvent += OnCardClicked;
            }
        }

        /// <summary>
        /// Ignored while the swipe is deactivated (during animations and card actions) and for
        /// right clicks on desktop. The clicked card is found by reference in the level list and
        /// navigated to with animation and an event, so the page animation runs.
        /// </summary>
        private void OnCardClicked (CardVisuals cardVisuals, CollectionCard card, PointerEventData pointerEventData)
        {
            if (!pageSwipe.Activated)
            {
                return;
            }

            if (platformService.Reference.IsDesktop && pointerEventData.button == PointerEventData.InputButton.Right)
            {
                return;
            }

            int targetIndex = -1;

            for (int i = 0; i < collectionCards.Count; i++)
            {
                if (collectionCards[i] != card)
                {
                    continue;
                }

                targetIndex = i;
                break;
            }

            if (targetIndex == -1)
            {
                Debug.LogErrorFormat("Clicked on card with invalid index, can't navigate to it.");
                return;
            }

            GoToIndex (targetIndex, false, true, true);
        }

        /// <summary>
        /// Expects a slot to be showing the focused level; that slot's visuals are moved under
        /// parent and the slot is remembered.
        /// </summary>
        public void SetFocusedCardParent (Transform parent)
        {
            focusedCardVisualizer.SetVisualsParent (parent);
            reparentedCardVisualizer = focusedCardVisualizer;
        }

        /// <summary>
        /// Must follow SetFocusedCardParent, because it reads the slot that call stored.
        /// </summary>
        public void ResetFocusedCardParent ()
        {
            reparentedCardVisualizer.ResetVisualsParent ();
            reparentedCardVisualizer = null;
        }

        #endregion
    }
}
