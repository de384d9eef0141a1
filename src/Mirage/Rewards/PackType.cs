namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    /// <summary>
    /// The look of a card pack.
    /// </summary>
    public enum PackType
    {
        Book,
        Deck,
    }
}
