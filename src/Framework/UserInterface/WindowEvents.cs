namespace Pelsara.Framework.UserInterface
{
    // The window events: a window calls them on every component of its GameObject and of its
    // children (inactive ones included) that implements them.

    /// <summary>
    /// Called once, when the window service first takes the window up.
    /// </summary>
    public interface IOnWindowInitialized
    {
        void OnWindowInitialized(Window window);
    }

    /// <summary>
    /// Called when the window starts to show.
    /// </summary>
    public interface IOnWindowShow
    {
        void OnWindowShow();
    }

    /// <summary>
    /// Called once the window's show animation is complete.
    /// </summary>
    public interface IOnWindowShown
    {
        void OnWindowShown();
    }

    /// <summary>
    /// Called when the window starts to hide.
    /// </summary>
    public interface IOnWindowHide
    {
        void OnWindowHide();
    }

    /// <summary>
    /// Called once the window's hide animation is complete and the window is inactive.
    /// </summary>
    public interface IOnWindowHidden
    {
        void OnWindowHidden();
    }

    /// <summary>
    /// Called when the window becomes the top window shown (overlays excepted).
    /// </summary>
    public interface IOnWindowFocus
    {
        void OnWindowFocus();
    }

    /// <summary>
    /// Called when another window takes the focus, or the focussed window closes.
    /// </summary>
    public interface IOnWindowUnfocus
    {
        void OnWindowUnfocus();
    }

    /// <summary>
    /// Called on the active components of the top open window that has any, when the back button
    /// is pressed.
    /// </summary>
    public interface IOnBackButtonPressed
    {
        void OnBackButtonPressed();
    }
}
