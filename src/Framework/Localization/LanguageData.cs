using System.Collections.Generic;

namespace Pelsara.Framework.Localization
{
    /// <summary>
    /// The texts of one language by key. Keys are stored and looked up upper-case.
    /// </summary>
    public class LanguageData
    {
        private readonly string language;
        private Dictionary<string, string> mapping = new Dictionary<string, string>();

        public LanguageData(string language)
        {
            this.language = language;
        }

        public string Language
        {
            get { return language; }
        }

        public void SetMapping(Dictionary<string, string> mapping)
        {
            this.mapping = mapping;
        }

        public bool TryGetString(string key, out string value)
        {
            value = null;
            return key != null && mapping.TryGetValue(key.ToUpper(), out value);
        }
    }
}
