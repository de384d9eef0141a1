namespace Pelsara.Mirage.Configs.Cards
{
    /// <summary>
    /// The kind of a card, sent by the server as its number.
    /// </summary>
    public enum CardType
    {
        Unit = 0,
        Hero = 1,
        Spell = 2,
        Building = 3,
    }
}
