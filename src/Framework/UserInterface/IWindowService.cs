using System;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// Opens and closes the windows of the interface, by ID or by window, and tells which window
    /// has the focus.
    /// </summary>
    public interface IWindowService
    {
        /// <summary>
        /// Raised when a window starts to show, before it is shown and focussed.
        /// </summary>
        event Action<IWindow> OnShowWindowEvent;

        /// <summary>
        /// Raised with the window that lost the focus and the one that got it (either may be null).
        /// </summary>
        event Action<IWindow, IWindow> OnFocusWindowChangedEvent;

        IWindow FocussedWindow { get; }
        Camera UICamera { get; }
        RectTransform RectTransform { get; }

        IWindow GetWindow(WindowID id);
        WindowType GetWindow<WindowType>() where WindowType : Window;
        WindowType GetWindow<WindowType>(WindowID id) where WindowType : Window;

        void Open(WindowID id);
        void Open(IWindow window);
        void Close(WindowID id);
        void Close(IWindow window);

        /// <summary>
        /// Closes the focussed window.
        /// </summary>
        void CloseLast();

        OrientationID GetOrientationID();
        PlatformID GetPlatformID();
    }
}
