using System;

namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// A window as its widgets and the window service see it: its ID and layer, its state, and the
    /// events of its life cycle, each passing the window itself.
    /// </summary>
    public interface IWindow
    {
        event Action<IWindow> OnShowEvent;
        event Action<IWindow> OnShownEvent;
        event Action<IWindow> OnHideEvent;
        event Action<IWindow> OnHiddenEvent;
        event Action<IWindow> OnFocusEvent;
        event Action<IWindow> OnUnfocusEvent;

        WindowID ID { get; }
        WindowLayer Layer { get; }
        WindowState State { get; }

        void Open();
        void Close();
    }
}
