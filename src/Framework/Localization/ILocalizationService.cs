using System;
using System.Globalization;

namespace Pelsara.Framework.Localization
{
    /// <summary>
    /// The texts of the interface in the current language, looked up by key.
    /// </summary>
    public interface ILocalizationService
    {
        /// <summary>
        /// Raised once a language is set, with the service, so texts can be localized again.
        /// </summary>
        event Action<ILocalizationService> OnLanguageChangeEvent;

        /// <summary>
        /// The text of the key; the key itself when the language has no text for it.
        /// </summary>
        string GetString(string key);

        /// <summary>
        /// The text of the key; defaultValue when the language has no text for it.
        /// </summary>
        string GetString(string key, string defaultValue);

        string GetLanguage();
        void SetLanguage(string language);
        CultureInfo GetCultureInfo();
        string LocalizeNumber(int number);
    }
}
