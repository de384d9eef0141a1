/*
 * Start screen for one campaign stage. It titles itself from the selected stage and starts
 * single-player play when start is pressed. A stage with OverrideDeck enables start right away and
 * shows the deck-not-available panel instead of the deck picker, skipping the inherited focus
 * handling that runs otherwise.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.UI.Widgets.Buttons;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
	public class CampaignStartWindow : ModeStartWindow, IOnWindowShow, IOnWindowInitialized, IOnBackButtonPressed
	{
		[SerializeField]
		protected GameObject deckSelect;

		[SerializeField]
		private GameObject deckNotAvailable;

		[SerializeField]
		private TextButtonSubPrefab backButton;

		[SerializeField]
		private TextMeshProUGUI title;

		private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

		private ServiceReference<CampaignService> campaignService = new ServiceReference<CampaignService>();

		public override void OnWindowInitialized(Window window)
		{
			base.OnWindowInitialized(window);
			backButton.Instance.Button.onClick.AddListener(OnBackButton);
		}

		private void OnBackButton()
		{
			Close();
		}

		/// <summary>
		/// Goes straight into single-player play rather than opening matchmaking as battle mode
		/// does.
		/// </summary>
		protected override void OnStartButtonClick()
		{
			gameService.Reference.StartSingleplayer();
		}

		public override void OnWindowFocus()
		{
			((TMP_Text)title).text = localization.Reference.GetString("campaign-" + campaignService.Reference.SelectedStage.Id);
			if (campaignService.Reference.SelectedStage.OverrideDeck)
			{
				SetStartButton(true);
				deckSelect.SetActive(false);
				deckNotAvailable.SetActive(true);
			}
			else
			{
				deckSelect.SetActive(true);
				deckNotAvailable.SetActive(false);
				base.OnWindowFocus();
			}
		}

		public void OnBackButtonPressed()
		{
			backButton.Instance.Button.onClick.Invoke();
		}
	}
}
