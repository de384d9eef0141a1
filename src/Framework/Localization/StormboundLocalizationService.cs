/*
 * Picks, downloads, caches and loads the text for one language. Awake and Initialize both fill a
 * table that maps language names to a download URL and a content hash, adding each bundled CSV
 * resource with an empty URL, and then call InitializeService. InitializeService passes the saved
 * or system language to SetLanguage. SetLanguage downloads a file only when its hash differs from
 * the one stored in PlayerPrefs and a URL is known. WaitForRequest saves the file under
 * persistentDataPath and records its hash, and OnLoadComplete tries the active factory, then the
 * bundled one, then the default language.
 */
using UnityEngine;
using Pelsara.Mirage.Multiplayer;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Promises;
using Pelsara.Mirage.UI.Windows;
using System.Linq;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Framework.TweakPanel;

namespace Pelsara.Framework.Localization
{
    [TweakableClass("General")]
    public class StormboundLocalizationService : LocalizationService
    {
        private const string PREFS_PREFIX = "localization";
        private const string PREFS_LANGUAGE = "PREFERRED_LANGUAGE";
        /// <summary>
        /// PlayerPrefs key for the hash of the last file saved for a language, e.g.
        /// LANGUAGE_French_HASH; SetLanguage compares it with the expected hash.
        /// </summary>
        private const string PREFS_LANGURL = "LANGUAGE_{0}_HASH";

        [SerializeField]
        private bool downloadInEditor = true;

        /// <summary>
        /// Initialize may replace this with the server's table; InitializeDefaultLanguages then
        /// adds bundled languages the table lacks.
        /// </summary>
        private Dictionary<string, LocalizationData> languageUrls = new Dictionary<string, LocalizationData>();
        private ILanguageDataFactory downloadedFileFactory;
        private ILanguageDataFactory fallbackFactory;

        // Need to handle this specially because the name in the game client is different from the game server
        private Dictionary<string, string> systemLanguageMap = new Dictionary<string, string> { { "chinese", "chinesetraditional" } };

        private bool initialized = false;

        public StormboundLocalizationService() : base() { }

        protected override void Awake()
        {
            // This is the folder WaitForRequest writes to. Until Initialize switches factories,
            // the bundled resources under Localization/ serve all loads.
            this.downloadedFileFactory = new DownloadedDataLanguageFactory(Path.Combine(Application.persistentDataPath, PREFS_PREFIX));
            this.fallbackFactory = new LanguageDataFactory("Localization/");
            this.dataFactory = this.fallbackFactory;
            
            var localizationPath = Path.Combine(Application.persistentDataPath, PREFS_PREFIX);
            // The folder must exist before WaitForRequest creates files in it, because file
            // creation does not make missing directories.
            if (!Directory.Exists(localizationPath))
                Directory.CreateDirectory(localizationPath);

            InitializeDefaultLanguages();
            InitializeService();
        }

        /* Initialize
         * Used to initialize the localization service with localization file info from the Battle Server
         */
        public void Initialize(ServerStartupData startupData)
        {
            this.dataFactory = this.downloadedFileFactory;

            if (initialized)
            {
                Debug.LogWarning("The service was already initialized.");
                return;
            }

            // A null server table keeps the current entries. Otherwise the server's entries win,
            // and bundled languages are added only under names it lacks.
            if (startupData.Localization != null)
                this.languageUrls = startupData.Localization;

            InitializeDefaultLanguages();
            // initialized is still false at this point, so this SetLanguage pass never shows the
            // status window.
            InitializeService();

            this.initialized = true;
        }

        private void InitializeDefaultLanguages()
        {
            // Each bundled TextAsset's name becomes a language key with an empty URL, so
            // SetLanguage loads it directly instead of downloading. Its MD5 hash is 16 bytes
            // written as 32 lowercase hex characters.
            TextAsset[] localResources = Resources.LoadAll<TextAsset>("Localization");
            var hasher = MD5CryptoServiceProvider.Create();
            var hashBuilder = new StringBuilder();

            for (int i = 0; i < localResources.Length; i++)
            {
                var res = localResources[i];

                if (!languageUrls.ContainsKey(res.name))
                {
                    // Generate a hash of the text file so it can be cached
                    var hashBytes = hasher.ComputeHash(res.bytes);
                    for (var j = 0; j < hashBytes.Length; j++)
                        hashBuilder.Append(hashBytes[j].ToString("x2")); // hex

                    var languageData = new LocalizationData();
                    languageData.url = string.Empty;
                    languageData.hash = hashBuilder.ToString();

                    languageUrls.Add(localResources[i].name, languageData);
                }

                // The builder is reused, so it must be cleared here or the next language's hash
                // would be appended to this one.
                hashBuilder.Length = 0;
            }
        }

        public string[] GetLanguages()
        {
            return this.languageUrls.Keys.ToArray();
        }

        protected override void InitializeService(bool setDefaultLanguage = true)
        {
            // With no saved choice, the system language is lowercased, e.g. SystemLanguage.French
            // gives french. A name with no entry falls back to the default language in
            // SetLanguage.
            string preferredLanguage = PlayerPrefs.GetString(PREFS_LANGUAGE, Application.systemLanguage.ToString().ToLower());
            Debug.Log("PreferredLanguage: " + preferredLanguage + "  System language: " + Application.systemLanguage.ToString().ToLower());
            if (setDefaultLanguage)
                this.SetLanguage(preferredLanguage);
        }

        /* SetLanguage
         * Checks if the language asset has the correct hash and if not it downloads it.
         */
        public override void SetLanguage(string language)
        {
            // If the preferred language uses the system language naming map it to it's correct value.
            if (systemLanguageMap.ContainsKey(language))
                language = systemLanguageMap[language];

            // Verify that the language exists
            if (!languageUrls.ContainsKey(language))
                language = defaultLanguage;

            // Get the download information about the language
            var downloadInfo = languageUrls[language];

            // If the language asset does not have the correct hash then download the new one
            if (PlayerPrefs.GetString(string.Format(PREFS_LANGURL, language), string.Empty) != downloadInfo.hash && !string.IsNullOrEmpty(downloadInfo.url))
            {
                var request = new WWW(downloadInfo.url);
                var promise = Promise.Routine(WaitForRequest(language, downloadInfo.hash, request));

                // We are using the StatusWindow so it only shows when we actually have to download something
                if (initialized)
                    StatusWindow.Show(promise);
                // While the download runs, a language is loaded at once only when
                // IsCurrentLanguageValid returns false, using whatever file the factories already
                // have.
                if (!IsCurrentLanguageValid())
                    OnLoadComplete(language);
            }
            else
            {
                OnLoadComplete(language);
            }
        }

        private void OnLoadComplete(string language)
        {
            // Order is the active factory, then the bundled file for the same language, then the
            // bundled default language. The requested name is saved as preferred even if only the
            // default loads.
            var data = dataFactory.LoadLanguageData(language);
            if (data == null)
                data = fallbackFactory.LoadLanguageData(language);

            PlayerPrefs.SetString(PREFS_LANGUAGE, language);

            if (data != null)
                SetLanguage(data);
            else
                SetLanguage(fallbackFactory.LoadLanguageData(defaultLanguage));
        }

        private IEnumerator WaitForRequest(string language, string hash, WWW request)
        {
            yield return request;

            // Handle an error while running the request
            if (!string.IsNullOrEmpty(request.error))
            {
                // This also saves the default language as preferred. No hash is stored, so the
                // next SetLanguage for this language downloads again.
                OnLoadComplete(defaultLanguage);
                yield break;
            }

            // The asset path where the localization data is saved to/loaded from
            string assetPath = Path.Combine(Application.persistentDataPath, "localization/" + language + ".csv");

            if (!File.Exists(assetPath))
            {
                var fileStream = File.Create(assetPath);
                TextWriter writer = new StreamWriter(fileStream);
                writer.Write(request.text);
                writer.Close();
            }
            else if (File.Exists(assetPath))
            {
                TextWriter writer = new StreamWriter(assetPath);
                writer.Write(request.text);
                writer.Close();
            }

            Debug.LogFormat("Localization {0} saved at {1}", language, assetPath);

            // The hash is stored only after the file is written. Save flushes PlayerPrefs now, so
            // the next launch finds a matching hash and skips the request.
            PlayerPrefs.SetString(string.Format(PREFS_LANGURL, language), hash);
            PlayerPrefs.Save();
            OnLoadComplete(language);
        }

        public override string LocalizeNumber(int number)
        {
            switch (this.GetLanguage().ToUpper())
            {
                case "FRENCH":
                    string localizedNumber = string.Empty;
                    // Builds groups from the lowest upward. For 1234567 this gives 567, then 234
                    // 567, then 1 234 567. Lower groups are padded, so 1005 gives 1 005.
                    while (number > 0)
                    {
                        localizedNumber = (localizedNumber.Length > 0 ? " " : string.Empty) + localizedNumber;
                        localizedNumber = (number >= 1000 ? (number % 1000).ToString("000") : (number % 1000).ToString()) + localizedNumber;
                        number /= 1000;
                    }

                    // Zero and negative numbers skip the loop and use plain formatting, e.g. -5
                    // gives -5.
                    if (localizedNumber == string.Empty)
                        localizedNumber = number.ToString("0");

                    return localizedNumber;
                default:
                    return number.ToString("0");
            }
        }

        /// <summary>
        /// Maps lowercase platform language codes to the names used here. Null and unlisted codes
        /// give English; two codes each map to Korean and to Portuguese-Brazil.
        /// </summary>
        public static string SteamLanguageCodeToStormbound(string input)
        {
            // http://partner.steamgames.com/documentation/languages
            if (input != null)
            {
                switch (input)
                {
                    case "french":
                        return "French";
                    case "german":
                        return "German";
                    case "italian":
                        return "Italian";
                    case "japanese":
                        return "Japanese";
                    case "koreana":
                    case "korean":
                        return "Korean";
                    case "brazilian":
                    case "portuguese":
                        return "Portuguese-Brazil";
                    case "russian":
                        return "Russian";
                    case "spanish":
                        return "Spanish";
                    case "schinese":
                        return "ChineseSimplified";
                    case "tchinese":
                        return "ChineseTraditional";
                }
            }

            return "English";
        }
    }
}
