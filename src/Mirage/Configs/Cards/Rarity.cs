namespace Pelsara.Mirage.Configs.Cards
{
    /// <summary>
    /// How rare a card is; the server sends the lower-case name.
    /// </summary>
    public enum Rarity
    {
        Common,
        Rare,
        Epic,
        Legendary,
    }
}
