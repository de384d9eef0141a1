namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    /// <summary>
    /// What a product's sale window does: lower its price, or raise what it gives.
    /// </summary>
    public enum DiscountType
    {
        Discount,
        Boost,
    }
}
