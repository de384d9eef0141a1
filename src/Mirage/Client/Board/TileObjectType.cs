namespace Pelsara.Mirage.Client.Board
{
    /// <summary>
    /// The kind of a piece on the board.
    /// </summary>
    public enum TileObjectType
    {
        Base,
        Unit,
        Hero,
        Building,
    }
}
