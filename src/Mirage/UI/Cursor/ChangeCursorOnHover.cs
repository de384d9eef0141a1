/*
 * Switches the cursor to a chosen pointer while the UI element is hovered, and back to the default
 * Pointer on exit or when the component is disabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Pelsara.Mirage.Cursor;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.UI.Cursor
{
    public class ChangeCursorOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        CursorPointerID targetPointerOnHover;

        protected bool updateCursor = true;
        /// <summary>
        /// Starts true so the first exit or disable resets the cursor even if no enter was seen.
        /// </summary>
        bool hovering = true;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            // Subclasses can clear updateCursor to ignore enters; exits and disables still restore
            // the pointer once.
            if (!updateCursor)
            {
                return;
            }

            hovering = true;
            Service<CursorService>.Instance.SetCursor(targetPointerOnHover);
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            // Guards against resetting twice, e.g. an exit followed by OnDisable.
            if (!hovering)
            {
                return;
            }

            hovering = false;
            Service<CursorService>.Instance.SetCursor(CursorPointerID.Pointer);
        }

        void OnDisable()
        {
            if (!hovering)
            {
                return;
            }

            hovering = false;
            Service<CursorService>.Instance.SetCursor(CursorPointerID.Pointer);
        }
    }
}
