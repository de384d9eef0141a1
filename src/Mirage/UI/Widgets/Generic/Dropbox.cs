/*
 * A generic drop target that turns pointer events over it into typed events. Each dispatcher looks
 * up a component of type T on the dragged object and raises its event only when that component
 * exists and has a subscriber. Entering records the dragged object, so a later exit without an
 * active drag can be replayed as a drop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class Dropbox<T>
		: MonoBehaviour
		, IDropHandler
		, IPointerEnterHandler
		, IPointerExitHandler
		where T : UnityEngine.MonoBehaviour
	{
		//--Fields
		private GameObject draggedObject;

		//--Delegates
		public delegate void PointerDelegate(PointerEventData eventData, T targetObject);

		//--Events
		public event PointerDelegate OnDropEvent;
		public event PointerDelegate OnItemDragEnter;
		public event PointerDelegate OnItemDragExit;

		//--Methods
		public void OnPointerEnter(PointerEventData eventData)
		{
			this.draggedObject = eventData.pointerDrag;
			this.DispatchOnItemDragEnter(eventData);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// If the drag flag was already cleared when the pointer leaves, but an object was
			// recorded on entry, the event data is briefly marked as dragging that object so
			// OnDrop can dispatch, then both values are reset.
			if (!eventData.dragging && draggedObject != null)
			{
				eventData.dragging = true;
				eventData.pointerDrag = draggedObject;

				this.OnDrop(eventData);
				eventData.pointerDrag = null;
				eventData.dragging = false;
			}

			if (eventData.dragging)
			{
				this.DispatchOnItemDragExit(eventData);
			}
		}

		public void OnDrop(PointerEventData eventData)
		{
			this.DispatchOnDropEvent(eventData);
			this.draggedObject = null;
		}

		private void DispatchOnDropEvent(PointerEventData eventData)
		{
			T component = eventData.pointerDrag.GetComponent<T>();
			if (component != null && this.OnDropEvent != null)
			{
				// A drop whose object was not recorded on entry runs the enter path first, so
				// enter subscribers see it before the drop.
				if (eventData.pointerDrag != draggedObject)
				{
					this.OnPointerEnter(eventData);
				}

				this.OnDropEvent(eventData, component);
			}
		}

		private void DispatchOnItemDragEnter(PointerEventData eventData)
		{
			if (eventData.pointerDrag == null)
			{
				return;
			}

			T component = eventData.pointerDrag.GetComponent<T>();
			if (component != null && this.OnItemDragEnter != null)
			{
				this.OnItemDragEnter(eventData, component);
			}
		}

		private void DispatchOnItemDragExit(PointerEventData eventData)
		{
			T component = eventData.pointerDrag.GetComponent<T>();
			if (component != null && this.OnItemDragExit != null)
			{
				this.OnItemDragExit(eventData, component);
			}
		}
	}
}
