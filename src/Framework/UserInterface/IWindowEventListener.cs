namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// A component that subscribes itself to the events of a window it is linked to.
    /// </summary>
    public interface IWindowEventListener
    {
        void RegisterEvents(IWindow window);
        void UnregisterEvents(IWindow window);
    }
}
