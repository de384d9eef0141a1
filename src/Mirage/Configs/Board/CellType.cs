namespace Pelsara.Mirage.Configs.Board
{
    /// <summary>
    /// What a board cell holds at the start of a match.
    /// </summary>
    public enum CellType
    {
        Empty,
        Base,
    }
}
