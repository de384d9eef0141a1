using System;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Framework.Localization.UI
{
    /// <summary>
    /// Gives the value of a parameter of a localized text at the time it is localized.
    /// </summary>
    public delegate string LocalizationParameterDelegate();

    /// <summary>
    /// A localization key with the parameters that fill the {0}, {1}, ... of its text. A string
    /// converts to a key without parameters.
    /// </summary>
    [Serializable]
    public struct LocalizationKey
    {
        [SerializeField]
        private string key;

        private LocalizationParameterDelegate[] parameters;

        public LocalizationKey(string key, params LocalizationParameterDelegate[] parameters)
        {
            this.key = key;
            this.parameters = parameters;
        }

        public string Key
        {
            get { return key; }
        }

        public string Localize()
        {
            return Localize(Service<ILocalizationService>.Instance);
        }

        public string Localize(ILocalizationService localizationService)
        {
            string text = localizationService.GetString(key);
            if (parameters == null || parameters.Length == 0)
            {
                return text;
            }
            return string.Format(text, parameters.Select(parameter => (object)parameter()).ToArray());
        }

        public static implicit operator LocalizationKey(string key)
        {
            return new LocalizationKey(key);
        }
    }
}
