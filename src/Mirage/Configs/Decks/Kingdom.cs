namespace Pelsara.Mirage.Configs.Decks
{
    /// <summary>
    /// The faction of a card or deck, sent by the server as its number. Each kingdom but None has
    /// a deck visuals item of the same name.
    /// </summary>
    public enum Kingdom
    {
        None = -1,
        Neutral = 0,
        Swarm = 1,
        Preservation = 2,
        Besiege = 3,
        Counter = 4,
    }
}
