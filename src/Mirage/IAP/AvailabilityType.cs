namespace Pelsara.Mirage.IAP
{
    /// <summary>
    /// Whether a product is always on sale (Default) or only for a limited time.
    /// </summary>
    public enum AvailabilityType
    {
        Default,
        Limited,
    }
}
