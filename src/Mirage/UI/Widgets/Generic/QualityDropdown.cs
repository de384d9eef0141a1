/*
 * Shows Unity's quality levels as a localized dropdown and applies and saves the level the player
 * picks. Only levels named Low, Medium or High get an entry, so optionQualityLevels maps each
 * entry back to its quality index. The options are rebuilt when the window initializes, each time
 * it shows and on every language change, so the labels follow the current language. On
 * initialization the level read from DataStorage, with the current level as the default argument,
 * is applied.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Windows.Options;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class QualityDropdown : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnBackButtonPressed
    {
        [SerializeField]
        private TMP_Dropdown dropdown;

        [SerializeField]
        private TextMeshProUGUI currentLabel;

        private ServiceReference<StormboundLocalizationService> localization;

        private ServiceReference<UserDataService> userDataService;

        /// <summary>
        /// Quality level names missing from this map get no dropdown entry.
        /// </summary>
        private Dictionary<string, string> qualityLevelToLocalizationKey = new Dictionary<string, string>()
        {
            { "Low", "options_quality_low" },
            { "Medium", "options_quality_medium" },
            { "High", "options_quality_high" }
        };

        /// <summary>The quality level of each dropdown entry, in entry order.</summary>
        private readonly List<int> optionQualityLevels = new List<int>();
        
        public void Start()
        {
            dropdown.onValueChanged.AddListener(OnQualityLevelPicked);
            
            localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;
        }

        private void OnLanguageChanged(ILocalizationService obj)
        {
            RepopulateOptions();
        }

        private void OnDestroy()
        {
            dropdown.onValueChanged.RemoveAllListeners();
            localization.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
        }

        public void OnWindowInitialized(Window window)
        {
            RepopulateOptions();
            UpdateQualityAccordingToSaveData();
        }
        
        public void OnWindowShow()
        {
            dropdown.Hide();
            
            RepopulateOptions();
        }

        /// <summary>
        /// Example: with the names {"Very Low", "Low", "Medium", "High"}, three entries are built
        /// and optionQualityLevels becomes {1, 2, 3}, so entry 0 stands for quality index 1.
        /// </summary>
        private void RepopulateOptions()
        {
            dropdown.ClearOptions();
            optionQualityLevels.Clear();

            for (int i = 0; i < QualitySettings.names.Length; i++)
            {
                if (!this.qualityLevelToLocalizationKey.ContainsKey(QualitySettings.names[i]))
                {
                    continue;
                }
                
                string key = this.qualityLevelToLocalizationKey[QualitySettings.names[i]];
                
                dropdown.options.Add(new TMP_Dropdown.OptionData(localization.Reference.GetString(key)));
                optionQualityLevels.Add(i);

                // Selects the entry just added when it matches the active quality level; if the
                // active level has no entry, the selection is not set here.
                if (i == QualitySettings.GetQualityLevel())
                {
                    dropdown.value = dropdown.options.Count - 1;
                }
            }
            
            UpdateDisplayedValue();
        }

        private void UpdateDisplayedValue()
        {
            // The early return on an empty list keeps the options lookup below from going out of
            // range.
            if (dropdown.options.Count == 0)
            {
                return;
            }
            
            currentLabel.text = dropdown.options[dropdown.value].text;
        }

        /// <summary>
        /// Reads the saved level, passing the current level as the default, and applies it with
        /// applyExpensiveChanges set to true.
        /// </summary>
        private static void UpdateQualityAccordingToSaveData()
        {
            int index = DataStorage<OptionsDataKey>.GetData(OptionsDataKey.QualityLevel,
                QualitySettings.GetQualityLevel());
            QualitySettings.SetQualityLevel(index, true);
        }

        private void OnQualityLevelPicked(int index)
        {
            // Maps the entry index to its quality index before saving, so DataStorage holds a
            // QualitySettings index that UpdateQualityAccordingToSaveData then applies.
            DataStorage<OptionsDataKey>.SetData(OptionsDataKey.QualityLevel, optionQualityLevels[index]);
            dropdown.value = index;
            UpdateQualityAccordingToSaveData();
            UpdateDisplayedValue();
        }

        public void OnBackButtonPressed()
        {
            dropdown.Hide();
        }
    }
}
