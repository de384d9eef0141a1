namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// Why a match ended.
    /// </summary>
    public enum ReasonType
    {
        Default,
        Conceded,
        Timeout,
    }
}
