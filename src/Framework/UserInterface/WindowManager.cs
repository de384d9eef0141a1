using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// The window service: holds the windows as its children and keeps, per layer, the windows
    /// open on it (the last one on top). The focus goes to the top shown window of the highest
    /// layer that takes the focus (overlay layers, of mode None, do not). Registers itself as the
    /// IWindowService on Awake. Children are looked for on each call; on Start (or when found
    /// later) each window is initialized and, unless open, deactivated.
    /// </summary>
    public abstract class WindowManager : MonoBehaviour, IWindowService
    {
        [SerializeField]
        private Camera uiCamera;

        private readonly List<Window> windows = new List<Window>();
        private bool started;
        private readonly Dictionary<WindowLayer, List<Window>> layers = new Dictionary<WindowLayer, List<Window>>();
        private Window focussedWindow;

        public event Action<IWindow> OnShowWindowEvent;
        public event Action<IWindow, IWindow> OnFocusWindowChangedEvent;

        public IWindow FocussedWindow
        {
            get { return focussedWindow ? focussedWindow : null; }
        }

        public Camera UICamera
        {
            get { return uiCamera; }
        }

        public RectTransform RectTransform
        {
            get { return (RectTransform)transform; }
        }

        /// <summary>
        /// The windows showing or shown.
        /// </summary>
        public IEnumerable<Window> OpenWindows
        {
            get { return Windows.Where(window => window && (window.State == WindowState.Showing || window.State == WindowState.Shown)); }
        }

        private List<Window> Windows
        {
            get
            {
                Collect();
                return windows;
            }
        }

        public abstract OrientationID GetOrientationID();

        public abstract PlatformID GetPlatformID();

        protected virtual void Awake()
        {
            Service<IWindowService>.Register(this, true);
        }

        protected virtual void Start()
        {
            started = true;
            Collect();
            windows.ToList().ForEach(TakeUp);
        }

        /// <summary>
        /// Adds the children not seen before that CullWindows keeps.
        /// </summary>
        private void Collect()
        {
            Window[] found = GetComponentsInChildren<Window>(true).Where(window => !windows.Contains(window)).ToArray();
            if (found.Length == 0)
            {
                return;
            }
            List<Window> kept = CullWindows(found);
            windows.AddRange(kept);
            if (started)
            {
                kept.ForEach(TakeUp);
            }
        }

        private static void TakeUp(Window window)
        {
            window.Initialize();
            if (window.State == WindowState.Hidden)
            {
                window.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Chooses the windows to keep for this device; the others are destroyed.
        /// </summary>
        protected virtual List<Window> CullWindows(Window[] windows)
        {
            return windows.ToList();
        }

        public IWindow GetWindow(WindowID id)
        {
            return GetWindow<Window>(id);
        }

        public WindowType GetWindow<WindowType>() where WindowType : Window
        {
            return Windows.OfType<WindowType>().FirstOrDefault(window => window);
        }

        public WindowType GetWindow<WindowType>(WindowID id) where WindowType : Window
        {
            return Windows.OfType<WindowType>().FirstOrDefault(window => window && window.ID == id);
        }

        public void Open(WindowID id)
        {
            Open(Find(id));
        }

        public void Close(WindowID id)
        {
            Close(Find(id));
        }

        public void CloseLast()
        {
            Close(focussedWindow);
        }

        /// <summary>
        /// Shows the window on top of its layer. On a layer of one window at a time, the window
        /// shown there hides; with history, opening a window already in it returns to it.
        /// </summary>
        public void Open(IWindow target)
        {
            Window window = target as Window;
            if (!window)
            {
                return;
            }
            Collect();
            window.Initialize();
            List<Window> open = OpenOn(window.Layer);
            bool onTop = open.Count > 0 && open[open.Count - 1] == window;
            if (onTop && (window.State == WindowState.Showing || window.State == WindowState.Shown))
            {
                return;
            }
            Window top = open.LastOrDefault();
            switch (window.Layer.HistoryMode)
            {
                case LayerHistoryMode.History:
                    int index = open.IndexOf(window);
                    if (index >= 0)
                    {
                        open.RemoveRange(index, open.Count - index);
                    }
                    break;
                case LayerHistoryMode.Single:
                    open.Clear();
                    break;
                default:
                    open.Remove(window);
                    break;
            }
            open.Add(window);
            if (top && top != window && window.Layer.HistoryMode != LayerHistoryMode.None)
            {
                top.BeginHide();
            }
            window.BeginShow(RaiseShowWindow, UpdateFocus);
        }

        /// <summary>
        /// Hides the window and takes it off its layer; on a layer with history, the window
        /// before it shows again.
        /// </summary>
        public void Close(IWindow target)
        {
            Window window = target as Window;
            if (!window)
            {
                return;
            }
            List<Window> open = OpenOn(window.Layer);
            int index = open.IndexOf(window);
            if (index < 0)
            {
                return;
            }
            open.RemoveAt(index);
            window.BeginHide();
            if (index == open.Count && open.Count > 0 && window.Layer.HistoryMode == LayerHistoryMode.History)
            {
                open[open.Count - 1].BeginShow(RaiseShowWindow, UpdateFocus);
            }
            UpdateFocus();
        }

        private Window Find(WindowID id)
        {
            Window window = GetWindow<Window>(id);
            if (!window)
            {
                Debug.LogWarningFormat("No window with the ID {0}", id);
            }
            return window;
        }

        /// <summary>
        /// The windows open on the layer (with history: also the hidden ones it returns to),
        /// destroyed ones left out.
        /// </summary>
        private List<Window> OpenOn(WindowLayer layer)
        {
            List<Window> open;
            if (!layers.TryGetValue(layer, out open))
            {
                layers[layer] = open = new List<Window>();
            }
            open.RemoveAll(window => !window);
            return open;
        }

        private void RaiseShowWindow(Window window)
        {
            Window.Invoke(OnShowWindowEvent, window);
        }

        /// <summary>
        /// Moves the focus to the top shown window of the highest layer that takes the focus, once
        /// no window there is still showing.
        /// </summary>
        private void UpdateFocus()
        {
            IEnumerable<List<Window>> byOrder = layers.Where(pair => pair.Key.HistoryMode != LayerHistoryMode.None)
                .OrderByDescending(pair => pair.Key.Order).Select(pair => pair.Value);
            if (byOrder.Any(open => open.Any(window => window && window.State == WindowState.Showing)))
            {
                return;
            }
            Window top = byOrder.Select(open => open.LastOrDefault(window => window && window.State == WindowState.Shown)).FirstOrDefault(window => window);
            if (top == focussedWindow)
            {
                return;
            }
            Window previous = focussedWindow;
            focussedWindow = top;
            if (previous)
            {
                previous.SetFocus(false);
            }
            if (top)
            {
                top.SetFocus(true);
            }
            Window.Invoke(OnFocusWindowChangedEvent, previous, top);
        }
    }
}
