namespace Pelsara.Mirage.Configs
{
    /// <summary>
    /// Status flags of a board piece; the server sends their names, which are combined.
    /// </summary>
    [System.Flags]
    public enum StatusEffect
    {
        None = 0,
        Frozen = 1,
        Poisoned = 2,
    }
}
