using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// A screen or popup of the interface: a child of the window manager, active only while open.
    /// The manager runs its events: initialized once, then show, shown, focus, unfocus, hide and
    /// hidden, each on every component of the window and its children that implements it.
    /// </summary>
    public class Window : MonoBehaviour, IWindow
    {
        [SerializeField]
        private WindowID id;

        /// <summary>
        /// When left empty, the ID's default layer is used, else the lowest layer.
        /// </summary>
        [SerializeField]
        private WindowLayer layer;

        private OrientationID orientationID = OrientationID.Generic;

        protected ServiceReference<IWindowService> windowService;

        private bool initialized;

        /// <summary>
        /// Counts the show and hide transitions, so that a transition overtaken by another one
        /// does not complete.
        /// </summary>
        private int transition;

        public event Action<IWindow> OnShowEvent;
        public event Action<IWindow> OnShownEvent;
        public event Action<IWindow> OnHideEvent;
        public event Action<IWindow> OnHiddenEvent;
        public event Action<IWindow> OnFocusEvent;
        public event Action<IWindow> OnUnfocusEvent;

        public WindowID ID
        {
            get { return id; }
        }

        public WindowLayer Layer
        {
            get
            {
                if (layer == null)
                {
                    layer = (id != null ? id.DefaultWindowLayer : null) ?? WindowLayers.Values?.OrderBy(item => item.Order).FirstOrDefault();
                }
                return layer;
            }
        }

        public OrientationID OrientationID
        {
            get { return orientationID; }
        }

        public WindowState State { get; private set; }

        public bool IsFocussed
        {
            get { return ReferenceEquals(windowService.Reference?.FocussedWindow, this); }
        }

        /// <summary>
        /// Gives the window what its scene data would: its ID, layer and orientation (null keeps
        /// the current one).
        /// </summary>
        public void Setup(WindowID id, WindowLayer layer = null, OrientationID orientation = null)
        {
            this.id = id;
            this.layer = layer;
            orientationID = orientation ?? orientationID;
        }

        public void Open()
        {
            windowService.Reference.Open(this);
        }

        public void Close()
        {
            windowService.Reference.Close(this);
        }

        /// <summary>
        /// Yields until this window has the focus.
        /// </summary>
        public IEnumerator WaitForFocus()
        {
            while (!IsFocussed)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Shows the window; calls back once it is shown. Overrides animate the window in and call
        /// the base when done.
        /// </summary>
        protected virtual void ShowSelf(Action callback)
        {
            callback();
        }

        /// <summary>
        /// Hides the window; calls back once it is hidden.
        /// </summary>
        protected virtual void HideSelf(Action callback)
        {
            callback();
        }

        internal void Initialize()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            Dispatch<IOnWindowInitialized>(listener => listener.OnWindowInitialized(this));
        }

        internal void BeginShow(Action<Window> onShow, Action onShown)
        {
            if (State == WindowState.Showing || State == WindowState.Shown)
            {
                return;
            }
            Transit(WindowState.Showing, () =>
            {
                gameObject.SetActive(true);
                Dispatch<IOnWindowShow>(listener => listener.OnWindowShow());
                Raise(OnShowEvent);
                onShow(this);
            }, ShowSelf, WindowState.Shown, () =>
            {
                Dispatch<IOnWindowShown>(listener => listener.OnWindowShown());
                Raise(OnShownEvent);
                onShown();
            });
        }

        internal void BeginHide()
        {
            if (State == WindowState.Hidden || State == WindowState.Hiding)
            {
                return;
            }
            Transit(WindowState.Hiding, () =>
            {
                Dispatch<IOnWindowHide>(listener => listener.OnWindowHide());
                Raise(OnHideEvent);
            }, HideSelf, WindowState.Hidden, () =>
            {
                gameObject.SetActive(false);
                Dispatch<IOnWindowHidden>(listener => listener.OnWindowHidden());
                Raise(OnHiddenEvent);
            });
        }

        /// <summary>
        /// Runs a transition: its first events, the animation, then its last events, unless another
        /// transition began in the meantime.
        /// </summary>
        private void Transit(WindowState during, Action begin, Action<Action> animate, WindowState after, Action end)
        {
            int current = ++transition;
            State = during;
            begin();
            if (current != transition)
            {
                return;
            }
            animate(() =>
            {
                if (current == transition)
                {
                    State = after;
                    end();
                }
            });
        }

        internal void SetFocus(bool focus)
        {
            if (focus)
            {
                Dispatch<IOnWindowFocus>(listener => listener.OnWindowFocus());
                Raise(OnFocusEvent);
            }
            else
            {
                Dispatch<IOnWindowUnfocus>(listener => listener.OnWindowUnfocus());
                Raise(OnUnfocusEvent);
            }
        }

        /// <summary>
        /// Calls every listener of the window and its children, inactive ones included: a widget
        /// may hide itself and show again on the next event.
        /// </summary>
        private void Dispatch<T>(Action<T> call)
        {
            foreach (T listener in GetComponentsInChildren<T>(true))
            {
                Run(() => call(listener));
            }
        }

        private void Raise(Action<IWindow> windowEvent)
        {
            Invoke(windowEvent, this);
        }

        /// <summary>
        /// A failing listener is logged and the others still run.
        /// </summary>
        internal static void Run(Action call)
        {
            try
            {
                call();
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }

        internal static void Invoke(Delegate handlers, params object[] arguments)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    handler.DynamicInvoke(arguments);
                }
                catch (TargetInvocationException exception)
                {
                    Debug.LogError(exception.InnerException);
                }
            }
        }
    }
}
