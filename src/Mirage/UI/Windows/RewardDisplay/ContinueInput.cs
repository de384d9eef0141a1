/*
 * Turns pointer events on the object into two events, onClick and onPointerDown, and tracks
 * whether the pointer is pressed and over it. The two flags are set and cleared by the pointer
 * handlers and are used only when a handler subscribes to onPointerDown.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class ContinueInput : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private event Action onClickHandler;
        public event Action onClick
        {
            add { onClickHandler += value; }
            remove { onClickHandler -= value; }
        }

        private event Action onPointerDownHandler;
        public event Action onPointerDown
        {
            // A handler added while a press is already in progress over the object is dispatched
            // at once, so a late subscriber still sees that press.
            add
            {
                if (pointerIsDown && pointerIsOver)
                {
                    value.Dispatch();
                }

                onPointerDownHandler += value;
            }
            remove
            {
                onPointerDownHandler -= value;
            }
        }

        private bool pointerIsOver;
        private bool pointerIsDown;



        /// <summary>
        /// Both flags go back to false on enable and disable, so a press or hover from before the
        /// object was disabled is not treated as current afterwards.
        /// </summary>
        private void Reset()
        {
            pointerIsOver = false;
            pointerIsDown = false;
        }

        private void OnDisable()
        {
            Reset();
        }

        private void OnEnable()
        {
            Reset();
        }



        public void OnPointerClick(PointerEventData eventData)
        {
            onClickHandler.Dispatch();
        }

        /// <summary>
        /// The flag is set before dispatching, so handlers added from inside a dispatched handler
        /// see the press as still in progress.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            pointerIsDown = true;

            onPointerDownHandler.Dispatch();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pointerIsDown = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            pointerIsOver = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            pointerIsOver = false;
        }
    }
}
