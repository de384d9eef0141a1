namespace Pelsara.Mirage.Gameplay
{
    /// <summary>
    /// A card property that card lists are sorted by.
    /// </summary>
    public enum CardElement
    {
        Cost,
        Name,
        Level,
        Power,
        Speed,
        Type,
    }
}
