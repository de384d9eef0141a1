/*
 * Fills a dropdown with FrameRateUtil's preferences each time its window is shown and preselects
 * the one equal to the current frame rate. A newly picked entry is written back to
 * FrameRateUtil.FrameRate, and its text is mirrored into a separate label. The back button only
 * closes the open list.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Scripts.Utilities;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class FrameRateDropdown
		: MonoBehaviour
		, IOnWindowShow
		, IOnBackButtonPressed
	{
		[SerializeField] TMP_Dropdown dropdown;
		[SerializeField] TextMeshProUGUI currentLabel;

		private ServiceReference<UserDataService> userDataService;
		private ServiceReference<ILocalizationService> localization;

		/// <summary>
		/// Index last applied; it starts at -1 so any first pick differs from it.
		/// </summary>
		private int selectedIndex = -1;

		//--Methods
		public void Start()
		{
			this.dropdown.onValueChanged.AddListener(this.OnFrameRatePicked);
		}

		private void OnDestroy()
		{
			this.dropdown.onValueChanged.RemoveAllListeners();
		}

		private int GetSelectionCount()
		{
			return FrameRateUtil.FrameRatePreferences.Length;
		}

		private FrameRateUtil.FrameRatePreference GetSelection(int index)
		{
			return FrameRateUtil.FrameRatePreferences[index];
		}

		private string GetSelectionText(FrameRateUtil.FrameRatePreference preference)
		{
			return FrameRateUtil.GetString(this.localization, preference);
		}

		public void OnWindowShow()
		{
			this.dropdown.Hide();
			this.dropdown.ClearOptions();
			for (int i = 0; i < this.GetSelectionCount(); i++)
			{
				var preference = this.GetSelection(i);
				this.dropdown.options.Add(new TMP_Dropdown.OptionData(this.GetSelectionText(preference)));

				if (FrameRateUtil.FrameRate == preference)
				{
					// This is set before the dropdown value, so if that assignment raises the
					// change callback, OnFrameRatePicked sees the same index and returns without
					// reassigning the frame rate.
					this.selectedIndex = i;
					this.dropdown.value = i;
				}
			}

			this.UpdateDisplayedValue();
		}

		private void UpdateDisplayedValue()
		{
			// If no preference matched, dropdown.value keeps its earlier index, so the label shows
			// whatever option now sits there.
			this.currentLabel.text = this.dropdown.options[this.dropdown.value].text;
		}

		private void OnFrameRatePicked(int index)
		{
			if (index == selectedIndex)
			{
				return;
			}

			this.selectedIndex = index;
			FrameRateUtil.FrameRate = this.GetSelection(selectedIndex);
			UpdateDisplayedValue();
		}

		public void OnBackButtonPressed()
		{
			this.dropdown.Hide();
		}
	}
}
