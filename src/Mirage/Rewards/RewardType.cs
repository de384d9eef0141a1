namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    /// <summary>
    /// The kind of a reward, which picks the display that shows it.
    /// </summary>
    public enum RewardType
    {
        Gold,
        Gem,
        Wildcard,
        Card,
        CardPack,
        Quest,
        Rank,
        RankedWin,
        Victory,
        Defeat,
    }
}
