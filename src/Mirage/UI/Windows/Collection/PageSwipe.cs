/*
 * Turns horizontal drags on a background listener into page changes for a paged view. Travel is
 * tracked in canvas units and flips the page during the drag once it passes dragDistanceTrigger;
 * otherwise, on release, the average of the latest momentum samples is compared against
 * swipeThreshold. Dragging right moves to the previous page and dragging left to the next, clamped
 * to the page count. Each change is reported through OnSelectedPageChanged with the old and new
 * index. OnWindowInitialized must run first, since it finds the canvas and registers the drag
 * handlers.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Widgets.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class PageSwipe : MonoBehaviour, IOnWindowInitialized
    {
        public event Action<int, int> OnSelectedPageChanged;

        public event Action<float> OnDragChange;

        [SerializeField]
        private DragListener backgroundDragListener;

        [SerializeField]
        private float swipeThreshold = 30f;

        [SerializeField]
        private float dragDistanceTrigger = 90f;

        /// <summary>
        /// Horizontal travel since the drag began, divided by the canvas scale factor.
        /// </summary>
        private float dragDistance;

        /// <summary>
        /// Holds at most the three latest delta.x × deltaTime samples.
        /// </summary>
        private Queue<float> dragMomentumQueue = new Queue<float>();

        private Canvas canvas;

        private int amountOfPages;

        private int selectedPage;

        /// <summary>
        /// Cleared after a page change, so the rest of that drag and its end are ignored.
        /// </summary>
        private bool dragging;

        public bool Activated
        {
            get
            {
                return backgroundDragListener.Enabled;
            }
        }

        public void OnWindowInitialized(Window window)
        {
            canvas = GetComponentInParent<Canvas>();
            backgroundDragListener.AddBeginDragListener(OnBeginDrag);
            backgroundDragListener.AddDragListener(OnDrag);
            backgroundDragListener.AddEndDragListener(OnDragEnd);
        }

        public void Activate()
        {
            backgroundDragListener.Enabled = true;
        }

        public void Deactivate()
        {
            backgroundDragListener.Enabled = false;
        }

        public void SetAmountOfPages(int amount)
        {
            this.amountOfPages = amount;
        }

        /// <summary>
        /// The event fires before selectedPage is updated, so handlers get the old index first;
        /// passing false changes the page silently.
        /// </summary>
        public void SetPage(int pageIndex, bool emitEvent = true)
        {
            if(emitEvent && OnSelectedPageChanged != null)
            {
                OnSelectedPageChanged(selectedPage, pageIndex);
            }
            selectedPage = pageIndex;
        }

        private void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
            dragDistance = 0f;
            dragMomentumQueue.Clear();
        }

        private void OnDrag(PointerEventData eventData)
        {
            if (!dragging)
            {
                return;
            }

            dragDistance += eventData.delta.x / canvas.scaleFactor;
            dragMomentumQueue.Enqueue(eventData.delta.x * Time.deltaTime);

            if (dragMomentumQueue.Count > 3)
            {
                dragMomentumQueue.Dequeue();
            }

            if(OnDragChange != null)
            {
                OnDragChange(dragDistance);
            }

            // With the default trigger of 90, a drag of 95 units to the right selects selectedPage
            // − 1, clamped to the first page.
            if (Mathf.Abs(dragDistance) > dragDistanceTrigger)
            {
                var newPage = ClampIndex(selectedPage + (dragDistance > 0f ? -1 : 1));
                SelectPage(newPage);
                dragging = false;
            }
        }

        private void OnDragEnd(PointerEventData eventData)
        {
            if (!dragging)
            {
                return;
            }

            var momentumArray = dragMomentumQueue.ToArray();
            float momentumAverage = 0f;

            for(var i = 0; i < momentumArray.Length; ++i)
            {
                momentumAverage += momentumArray[i];
            }

            momentumAverage /= momentumArray.Length;

            var newPage = selectedPage;
            // A release with too little momentum still calls SelectPage with the current page, so
            // the event fires with equal old and new indices.
            if (Mathf.Abs(momentumAverage) > swipeThreshold)
            {
                newPage = ClampIndex(selectedPage + (momentumAverage > 0f ? -1 : 1));
            }

            SelectPage(newPage);
            dragging = false;
        }

        private void SelectPage(int newPage)
        {
            if (OnSelectedPageChanged != null)
            {
                OnSelectedPageChanged(selectedPage, newPage);
            }
            selectedPage = newPage;
        }

        /// <summary>
        /// With 5 pages, 4 + 1 clamps to 4 and 0 − 1 clamps to 0.
        /// </summary>
        private int ClampIndex(int index)
        {
            return Mathf.Clamp(index, 0, amountOfPages - 1);
        }
    }
}
