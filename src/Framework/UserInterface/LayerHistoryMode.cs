namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// How the windows of a layer share it.
    /// </summary>
    public enum LayerHistoryMode
    {
        /// <summary>
        /// Overlays: windows open and close side by side over the others, without taking the
        /// focus; closing one returns to nothing.
        /// </summary>
        None,

        /// <summary>
        /// One window at a time: opening one closes the one shown; closing it leaves the layer
        /// empty.
        /// </summary>
        Single,

        /// <summary>
        /// One window at a time, remembering the ones it replaced: closing it (or going back)
        /// shows the one before again. Opening a window already in the history returns to it.
        /// </summary>
        History
    }
}
