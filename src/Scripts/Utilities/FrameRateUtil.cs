using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using UnityEngine;

namespace Scripts.Utilities
{
    /// <summary>
    /// The frame rate cap the player picked, kept in PlayerPrefs and applied to the application.
    /// </summary>
    public static class FrameRateUtil
    {
        private const string PREFS_KEY = "MIRAGE_FRAME_RATE";

        /// <summary>
        /// Each value is the frame rate it caps at.
        /// </summary>
        public enum FrameRatePreference
        {
            CappedAt30 = 30,
            CappedAt60 = 60,
        }

        public static readonly FrameRatePreference[] FrameRatePreferences = { FrameRatePreference.CappedAt30, FrameRatePreference.CappedAt60 };

        /// <summary>
        /// Setting stores the choice and applies it at once.
        /// </summary>
        public static FrameRatePreference FrameRate
        {
            get { return (FrameRatePreference)PlayerPrefs.GetInt(PREFS_KEY, (int)FrameRatePreference.CappedAt30); }
            set
            {
                PlayerPrefs.SetInt(PREFS_KEY, (int)value);
                UpdateFramerateSettings();
            }
        }

        public static void UpdateFramerateSettings()
        {
            Application.targetFrameRate = (int)FrameRate;
        }

        /// <summary>
        /// The localized name of a choice, under the key "options_framerate_" plus its rate.
        /// </summary>
        public static string GetString(ServiceReference<ILocalizationService> localization, FrameRatePreference preference)
        {
            return localization.Reference.GetString("options_framerate_" + (int)preference);
        }
    }
}
