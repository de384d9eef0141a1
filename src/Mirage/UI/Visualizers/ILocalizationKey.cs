namespace Pelsara.Mirage.UI.Visualizers
{
    /// <summary>
    /// Something whose texts are found under a localization key.
    /// </summary>
    public interface ILocalizationKey
    {
        string LocalizationKey { get; }
    }
}
