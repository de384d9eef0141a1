using System;
using System.Globalization;
using UnityEngine;

namespace Pelsara.Framework.Localization
{
    /// <summary>
    /// Keeps the texts of the current language, loaded through a language data factory, and tells
    /// its listeners when the language changes. By default it loads the default language from the
    /// bundled resources on Awake.
    /// </summary>
    public class LocalizationService : MonoBehaviour, ILocalizationService
    {
        [SerializeField]
        protected string defaultLanguage = "English";

        protected ILanguageDataFactory dataFactory;

        private LanguageData currentLanguage;

        public event Action<ILocalizationService> OnLanguageChangeEvent;

        protected virtual void Awake()
        {
            dataFactory = new LanguageDataFactory("Localization/");
            InitializeService();
        }

        protected virtual void InitializeService(bool setDefaultLanguage = true)
        {
            if (setDefaultLanguage)
            {
                SetLanguage(defaultLanguage);
            }
        }

        public virtual void SetLanguage(string language)
        {
            SetLanguage(dataFactory.LoadLanguageData(language));
        }

        /// <summary>
        /// Makes the data the current language and tells the listeners.
        /// </summary>
        protected void SetLanguage(LanguageData data)
        {
            currentLanguage = data;
            if (OnLanguageChangeEvent != null)
            {
                OnLanguageChangeEvent(this);
            }
        }

        protected bool IsCurrentLanguageValid()
        {
            return currentLanguage != null;
        }

        public string GetLanguage()
        {
            return currentLanguage != null ? currentLanguage.Language : defaultLanguage;
        }

        public string GetString(string key)
        {
            return GetString(key, key);
        }

        public string GetString(string key, string defaultValue)
        {
            string value;
            return currentLanguage != null && currentLanguage.TryGetString(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// The culture named by the language's "lang-iso" text; null when it names none.
        /// </summary>
        public CultureInfo GetCultureInfo()
        {
            string iso = GetString("lang-iso", null);
            try
            {
                return string.IsNullOrEmpty(iso) ? null : CultureInfo.GetCultureInfo(iso);
            }
            catch (CultureNotFoundException)
            {
                return null;
            }
        }

        public virtual string LocalizeNumber(int number)
        {
            return number.ToString("0");
        }
    }
}
