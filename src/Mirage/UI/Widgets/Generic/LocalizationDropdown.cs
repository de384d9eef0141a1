/*
 * Lists the localization service's languages in a dropdown, each shown by the string under "lang-"
 * plus its code, and sets the service's language when a different entry is picked. It also follows
 * language changes made elsewhere by moving the selected index, and unsubscribes on destroy.
 */
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class LocalizationDropdown
		: MonoBehaviour
		, IOnWindowShow
		, IOnBackButtonPressed
	{
		//--Fields
		private ServiceReference<StormboundLocalizationService> localization;

		[SerializeField] TMP_Dropdown dropdown;
		[SerializeField] TextMeshProUGUI currentLabel;

		private string[] languages;
		private int currentLanguage;

		//--Methods
		public void Start()
		{
			this.dropdown.onValueChanged.AddListener(this.OnLanguagePicked);
			this.localization.Reference.OnLanguageChangeEvent += OnLanguageChanged;

			// Cached for OnLanguageChanged; OnWindowShow reads its own copy into a local of the
			// same name.
			languages = this.localization.Reference.GetLanguages();
		}

		public void OnDestroy()
		{
			this.localization.Reference.OnLanguageChangeEvent -= OnLanguageChanged;
		}

		public void OnWindowShow()
		{
			this.dropdown.Hide();
			dropdown.ClearOptions();
			string [] languages = localization.Reference.GetLanguages();
			for (int i = 0; i < languages.Length; i++)
			{
				string languageName = localization.Reference.GetString("lang-" + languages[i]);
                dropdown.options.Add(new TMP_Dropdown.OptionData(languageName));
				// Codes and the current language are both lower-cased for the comparison, as the
				// list holds names such as "English".
				if (languages[i].ToLower() == localization.Reference.GetLanguage().ToLower())
				{
					this.dropdown.value = i;
					currentLanguage = i;
					dropdown.RefreshShownValue();
				}
			}

			// The label is taken from the service's current language, not from the selected
			// option.
			currentLabel.text = localization.Reference.GetString("lang-" + localization.Reference.GetLanguage());
		}

		private void OnLanguageChanged(ILocalizationService localization)
		{
			string newLanguage = localization.GetLanguage();

			// Codes are compared exactly here, without lower-casing; if none matches, the
			// selection is left as it was.
			for (int i = 0; i < this.languages.Length; i++)
			{
				if (this.languages[i] != newLanguage)
				{
					continue;
				}

				this.currentLanguage = i;
				// currentLanguage is updated before the dropdown value, so if the value change
				// reaches OnLanguagePicked it sees the same index and does not set the language
				// again.
				this.dropdown.value = i;
				break;
			}
		}

		private void OnLanguagePicked(int language)
		{
			if (language == this.currentLanguage)
			{
				return;
			}

			this.currentLanguage = language;
			this.localization.Reference.SetLanguage(
				this.localization.Reference.GetLanguages()[language]
			);
		}

		public void OnBackButtonPressed()
		{
			this.dropdown.Hide();
		}
	}
}
