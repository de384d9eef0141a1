namespace Pelsara.Mirage.IAP
{
    /// <summary>
    /// How a product is paid: with in-game currency through the game server, or through the
    /// platform store.
    /// </summary>
    public enum TransactionType
    {
        ShopTransaction,
        StoreTransaction,
    }
}
