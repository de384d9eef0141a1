namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    /// <summary>
    /// The kind of a daily shop offer.
    /// </summary>
    public enum DailyOfferType
    {
        Card,
        Wildcard,
    }
}
