namespace Pelsara.Mirage.Resources
{
    /// <summary>
    /// How a resource amount was gained.
    /// </summary>
    public enum ReceiveType
    {
        Earned,
        Bought,
    }
}
