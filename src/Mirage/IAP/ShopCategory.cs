namespace Pelsara.Mirage.IAP
{
    /// <summary>
    /// The shop page a product is listed on.
    /// </summary>
    public enum ShopCategory
    {
        Main,
        Packs,
        SoftCurrency,
        HardCurrency,
    }
}
