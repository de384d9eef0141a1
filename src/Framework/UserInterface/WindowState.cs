namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// Where a window is in its show and hide cycle.
    /// </summary>
    public enum WindowState
    {
        Hidden,
        Showing,
        Shown,
        Hiding
    }
}
