namespace Pelsara.Mirage.Deeplink
{
    /// <summary>
    /// What a deep link opens; a link's first part is matched against the upper-case name.
    /// </summary>
    public enum Activity
    {
        FRIENDS,
    }
}
