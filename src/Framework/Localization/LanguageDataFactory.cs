using UnityEngine;

namespace Pelsara.Framework.Localization
{
    /// <summary>
    /// Loads the languages bundled with the game: the text asset named after the language under
    /// the resources path given, read as the downloaded files are.
    /// </summary>
    public class LanguageDataFactory : DownloadedDataLanguageFactory, ILanguageDataFactory
    {
        public LanguageDataFactory(string resourcesPath) : base(resourcesPath)
        {
        }

        public new LanguageData LoadLanguageData(string file)
        {
            TextAsset asset = Resources.Load<TextAsset>(prefix + file);
            return asset != null ? ParseTextFile(asset.text) : null;
        }
    }
}
