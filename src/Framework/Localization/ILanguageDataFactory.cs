namespace Pelsara.Framework.Localization
{
    /// <summary>
    /// Loads the texts of a language from where it keeps them; null when it has none.
    /// </summary>
    public interface ILanguageDataFactory
    {
        LanguageData LoadLanguageData(string file);
    }
}
