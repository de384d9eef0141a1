/*
 * Drives the advanced options popup, which offers full-screen, sound-effect volume and music
 * volume controls, links to support, terms, credits and achievements, and version and user ID
 * labels. OnWindowInitialized wires the listeners and syncs the controls. ShowSelf re-syncs them
 * before each fade-in, so the controls always start from the live audio and screen state. Control
 * changes are written straight to the music service and the resolution service. The back button
 * either opens the main menu or closes this window, depending on goToMainMenu.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.BuildAutomation;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Pangaea.Client;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Options
{
	public class OptionsAdvancedWindow : Window, IOnWindowInitialized, IOnWindowShown, IOnBackButtonPressed
	{
		[SerializeField] private CanvasGroup backgroundCanvasGroup;
		[SerializeField] private RectTransform popupContentRectTransform;
		[SerializeField] private TextButtonSubPrefab backButton;
		/// <summary>
		/// When true, back goes to the main menu window; when false, it only closes this window.
		/// </summary>
		[SerializeField] private bool goToMainMenu = true;

		[SerializeField] private Toggle fullScreenToggle;
		[SerializeField] private Slider soundFxVolumeSlider;
		[SerializeField] private Slider musicVolumeSlider;
		[SerializeField] private Button supportButton;
		[SerializeField] private Button eulaButton;
		[SerializeField] private Button creditsButton;
		[SerializeField] private Button achievementsButton;

		[SerializeField] private TextMeshProUGUI clientVersionText;
		[SerializeField] private TextMeshProUGUI serverVersionText;
		[SerializeField] private TextMeshProUGUI userIDText;
		
		[SerializeField] private BuildServerConfigScriptableObject buildserverConfig;
		[SerializeField] private AudioMixer audioMixer;

		/// <summary>
		/// Last full-screen state applied or read; OnFullScreenToggled compares against it so an
		/// unchanged value is not sent to the resolution service again.
		/// </summary>
		private bool isFullScreen;

		private readonly KongregateAPI kongregate = KongregateAPI.GetAPI();

        private readonly ServiceReference<MultiplayerService> multiplayerService;
        private readonly ServiceReference<IAudioService> audioManager;
        private readonly ServiceReference<IMusicService> musicManager;
        private readonly ServiceReference<UserDataService> userDataService;
        protected readonly ServiceReference<IPangaeaClient> pangeaService;
        private readonly ServiceReference<GameActivities.IGameActivitiesProvider> gameActivitiesProvider;
        private readonly ServiceReference<Graphics.ResolutionService> resolutionService;
        
        public void OnWindowInitialized(Window window)
		{
			backButton.Instance.Button.onClick.AddListener(OnBackButtonClicked);
			supportButton.onClick.AddListener(OnClickSupport);
			eulaButton.onClick.AddListener(OnClickEula);
			creditsButton.onClick.AddListener(OnClickCredits);
			achievementsButton.onClick.AddListener(OnClickAchievements);

			fullScreenToggle.onValueChanged.AddListener(OnFullScreenToggled);
			soundFxVolumeSlider.onValueChanged.AddListener(OnSoundFxSliderVolumeChanged);
			musicVolumeSlider.onValueChanged.AddListener(OnMusicSliderVolumeChanged);

			// Runs after the listeners are attached, so setting the slider and toggle values here
			// also fires their handlers. Those handlers write back the same values they just read.
			UpdateCurrentState();
		}

		private void OnDestroy()
		{
			supportButton.onClick.RemoveAllListeners();
			eulaButton.onClick.RemoveAllListeners();
			creditsButton.onClick.RemoveAllListeners();
			achievementsButton.onClick.RemoveAllListeners();
			fullScreenToggle.onValueChanged.RemoveAllListeners();
			soundFxVolumeSlider.onValueChanged.RemoveAllListeners();
			musicVolumeSlider.onValueChanged.RemoveAllListeners();
		}

		public void OnWindowShown()
		{
			var multiplayerServiceInstance = Service<MultiplayerService>.Instance;
			serverVersionText.text = multiplayerServiceInstance.ServerVersion;

			// Builds text such as "v1.4.210: PROD" from bundleVersion 1.4, buildNumber 210 and an
			// environment named "prod".
			clientVersionText.text =
				$"v{buildserverConfig.bundleVersion}.{buildserverConfig.buildNumber}: {pangeaService.Reference.Settings.CurrentEnvironment.ToUpper()}";

			userIDText.text = userDataService.Reference.UserData.UserID;
		}

		private void OnBackButtonClicked()
		{
			// Hardware back also comes through here, because OnBackButtonPressed invokes this
			// button's click.
			if (goToMainMenu)
			{
				windowService.Reference.Open(WindowID.MainMenuWindow);
			}
			else
			{
				Close();
			}
			
		}

		protected override void ShowSelf(Action callback)
		{
			// Re-reads the current volumes and screen mode so the controls match any changes made
			// while the window was hidden.
			UpdateCurrentState();
			backgroundCanvasGroup.alpha = 0f;

			base.ShowSelf(callback);

			// SetUpdate(true) runs the fade on unscaled time, so it still plays while
			// Time.timeScale is zero.
			backgroundCanvasGroup.DOFade(1f, 0.3f).SetUpdate(true);
		}

		private void UpdateCurrentState()
		{
			soundFxVolumeSlider.value = musicManager.Reference.SoundVolume;
			musicVolumeSlider.value = musicManager.Reference.MusicVolume;
			isFullScreen = Screen.fullScreen;
			fullScreenToggle.isOn = isFullScreen;
		}

		protected override void HideSelf(Action callback)
		{
			// base.HideSelf and its callback run only after the 0.15 s fade finishes.
			backgroundCanvasGroup.DOFade(0f, 0.15f).SetUpdate(true).OnComplete(() =>
			{
				base.HideSelf(callback);
			});
		}

		private void OnClickCredits()
		{
			windowService.Reference.Open(WindowID.CreditsWindow);
		}

		private void OnClickEula()
		{
			kongregate.Mobile.OpenKongregateWindow("terms");
		}

		private void OnClickSupport()
		{
			kongregate.Mobile.OpenKongregateWindow("support");
		}

		private void OnFullScreenToggled(bool isFullScreen)
		{
			// UpdateCurrentState sets this.isFullScreen before it sets the toggle. The change
			// event it fires therefore stops here and does not re-apply the screen mode.
			if (isFullScreen == this.isFullScreen)
			{
				return;
			}
			
			this.isFullScreen = isFullScreen;
			resolutionService.Reference.SetFullScreen(isFullScreen);
			fullScreenToggle.isOn = isFullScreen;
		}
		
		private void OnMusicSliderVolumeChanged(float volume)
		{
			// Both sliders pass their raw value straight to the music service, so the slider's
			// range is the volume range that gets stored.
			musicManager.Reference.MusicVolume = volume;
		}

		private void OnSoundFxSliderVolumeChanged(float volume)
		{
			musicManager.Reference.SoundVolume = volume;
		}

		private void OnClickAchievements()
		{
			gameActivitiesProvider.Reference.ShowAchievements();
		}

		public void OnBackButtonPressed()
		{
			// Routes the hardware back button through the same listener as the on-screen back
			// button.
			backButton.Instance.Button.onClick.Invoke();
		}
	}
}
