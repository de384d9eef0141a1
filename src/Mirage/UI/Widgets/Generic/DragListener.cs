/*
 * Relays Unity's begin-drag, drag and end-drag events to a callback list for each phase, calling
 * the callbacks in the order they were added. Callers register and unregister through the Add and
 * Remove pairs. The Enabled flag suppresses all three phases without removing any listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class DragListener : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// A separate flag that hides the inherited Behaviour.enabled; setting Enabled does not
        /// enable or disable the component.
        /// </summary>
        private bool enabled = true;

	    public bool Enabled
	    {
		    get => enabled;
		    set => enabled = value;
	    }

        private List<Action<PointerEventData>> beginDragListeners = new List<Action<PointerEventData>>();

        private List<Action<PointerEventData>> dragListeners = new List<Action<PointerEventData>>();

        private List<Action<PointerEventData>> endDragListeners = new List<Action<PointerEventData>>();

        /// <summary>
        /// Duplicates are allowed and each copy is called; Remove drops only the first match.
        /// </summary>
        public void AddBeginDragListener(Action<PointerEventData> callback)
        {
            beginDragListeners.Add(callback);
        }

        public void RemoveBeginDragListener(Action<PointerEventData> callback)
        {
            beginDragListeners.Remove(callback);
        }

        public void AddDragListener(Action<PointerEventData> callback)
        {
            dragListeners.Add(callback);
        }

        public void RemoveDragListener(Action<PointerEventData> callback)
        {
            dragListeners.Remove(callback);
        }

        public void AddEndDragListener(Action<PointerEventData> callback)
        {
            endDragListeners.Add(callback);
        }

        public void RemoveEndDragListener(Action<PointerEventData> callback)
        {
            endDragListeners.Remove(callback);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!enabled)
            {
                return;
            }

            // Count is read on every iteration, so a listener added during dispatch runs in the
            // same pass. A listener removed at an earlier index shifts the next entry past the
            // loop index.
            for (int i = 0; i < beginDragListeners.Count; i++)
            {
                // Null entries are skipped instead of being invoked.
                if (beginDragListeners[i] != null)
                {
                    beginDragListeners[i](eventData);
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!enabled)
            {
                return;
            }

            for (int i = 0; i < dragListeners.Count; i++)
            {
                if (dragListeners[i] != null)
                {
                    dragListeners[i](eventData);
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!enabled)
            {
                return;
            }

            for (int i = 0; i < endDragListeners.Count; i++)
            {
                if (endDragListeners[i] != null)
                {
                    endDragListeners[i](eventData);
                }
            }
        }
    }
}
