namespace Pelsara.Framework.Core
{
    /// <summary>
    /// The eight neighbour directions on a grid, clockwise from the top.
    /// </summary>
    public enum Direction
    {
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        BottomLeft,
        Left,
        TopLeft
    }
}
