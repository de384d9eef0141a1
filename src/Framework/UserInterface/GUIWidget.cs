/*
 * Base for components that react to a window's show, shown, hide, hidden, focus and unfocus
 * events. RegisterEvents subscribes the six virtual handlers to one window and remembers that
 * window. Unregistering removes the same six, and OnDestroy does this so a destroyed widget is not
 * left subscribed to the window's events. Subclasses override only the handlers they need.
 */
using Pelsara.Framework.Core.Validation;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
    public abstract class GUIWidget : MonoBehaviour, IWindowEventListener
    {
        [SerializeField] protected ValidationMessages validationMessages;

        protected IWindow window;

        protected GUIWidget()
        {
        }

        /// <summary>
        /// Linking to a different window first detaches from the one stored before, so a widget
        /// follows at most one window.
        /// </summary>
        public void RegisterEvents(IWindow window)
        {
            if (this.window != window) UnregisterEvents();

            this.window = window;
            window.OnShowEvent += OnShowEvent;
            window.OnShownEvent += OnShownEvent;
            window.OnHideEvent += OnHideEvent;
            window.OnHiddenEvent += OnHiddenEvent;
            window.OnFocusEvent += OnFocusEvent;
            window.OnUnfocusEvent += OnUnfocusEvent;
        }

        /// <summary>
        /// Detaches only from the given window, so a widget since linked to another window keeps
        /// that link.
        /// </summary>
        public void UnregisterEvents(IWindow window)
        {
            if (this.window == window) UnregisterEvents();
        }

        /// <summary>
        /// Leaves the window field set; when the field is null nothing was registered, so nothing
        /// is removed.
        /// </summary>
        protected void UnregisterEvents()
        {
            if (window != null)
            {
                window.OnShowEvent -= OnShowEvent;
                window.OnShownEvent -= OnShownEvent;
                window.OnHideEvent -= OnHideEvent;
                window.OnHiddenEvent -= OnHiddenEvent;
                window.OnFocusEvent -= OnFocusEvent;
                window.OnUnfocusEvent -= OnUnfocusEvent;
            }
        }

        protected virtual void OnShowEvent(IWindow window)
        {
        }

        protected virtual void OnShownEvent(IWindow window)
        {
        }

        protected virtual void OnHideEvent(IWindow window)
        {
        }

        protected virtual void OnHiddenEvent(IWindow window)
        {
        }

        protected virtual void OnUnfocusEvent(IWindow window)
        {
        }

        protected virtual void OnFocusEvent(IWindow window)
        {
        }

        protected virtual void OnDestroy()
        {
            UnregisterEvents();
        }
    }
}
