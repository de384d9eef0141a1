/*
 * Drives the main options popup: sound and music mute toggles, an optional 60 fps cap toggle,
 * links to support, terms, credits and achievements, version and user ID labels, and sign-in
 * status icons. Several buttons and the fps controls are null-checked, so a layout can leave them
 * unassigned. OnWindowShown records the focused window, and closing reopens that window. ShowSelf
 * syncs the controls from the music service and frame-rate setting, then slides the popup in from
 * above. HideSelf slides it out below and completes the hide after the slide ends.
 */
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.BuildAutomation;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.GameActivities;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Pangaea.Client;
using Scripts.Utilities;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Options
{
	public class OptionsWindow : Window, IOnWindowInitialized, IOnWindowShown, IOnBackButtonPressed
	{		
		[SerializeField] private CanvasGroup backgroundCanvasGroup;
		[SerializeField] private RectTransform popupContentRectTransform;
		[SerializeField] private Toggle soundsFXToggle;
		[SerializeField] private Toggle musicToggle;
		[SerializeField] private Toggle sixtyFpsToggle;
		[SerializeField] private GameObject sixtyFpsLabel;
		[SerializeField] private Button supportButton;
		[SerializeField] private Button eulaButton;
		[SerializeField] private Button creditsButton;
		[SerializeField] private Button achievementsButton;
		[SerializeField] private Button closeButton;
		
		[SerializeField] private TextMeshProUGUI clientVersionText;
		[SerializeField] private TextMeshProUGUI serverVersionText;
		[SerializeField] private TextMeshProUGUI userIDText;

		[SerializeField] private TextMeshProUGUI guestNotification;
		[SerializeField] private Image gameCenterIcon;
		[SerializeField] private Image googlePlayIcon;
		[SerializeField] private Image kongIcon;
		
		[SerializeField] private BuildServerConfigScriptableObject buildserverConfig;
		[SerializeField] private AudioMixer audioMixer;

		/// <summary>
		/// Page keys passed to the Kongregate mobile API for the terms and support pages.
		/// </summary>
		public const string EULA_KEY = "terms";
		public const string SUPPORT_KEY = "support";

		private const string SFX_VOLUME_PARAMETER = "SFXVolume";
		
		private readonly KongregateAPI kongregate = KongregateAPI.GetAPI();
		private readonly ServiceReference<MultiplayerService> multiplayerService;
		private readonly ServiceReference<IAudioService> audioManager;
        private readonly ServiceReference<IMusicService> musicManager;
		private readonly ServiceReference<UserDataService> userDataService;
		protected readonly ServiceReference<IPangaeaClient> pangeaService;
		private readonly ServiceReference<GameActivities.IGameActivitiesProvider> gameActivitiesProvider;
		
		/// <summary>
		/// Set on every show, and reopened when the close button is clicked.
		/// </summary>
		private IWindow previousWindow;

		public void OnWindowInitialized(Window window)
		{
			soundsFXToggle.onValueChanged.AddListener(OnSoundFXToggleChanged);
			musicToggle.onValueChanged.AddListener(OnMusicToggleChanged);

			// The fps toggle and the four link buttons may be left unassigned and are skipped when
			// null. The sound, music and close controls must be assigned.
			if (sixtyFpsToggle != null)
			{
				sixtyFpsToggle.onValueChanged.AddListener(OnSixtyFpsToggleChanged);
			}
			
			if (supportButton != null)
			{
				supportButton.onClick.AddListener(OnClickSupport);
			}

			if (eulaButton != null)
			{
				eulaButton.onClick.AddListener(OnClickEula);
			}

			if (creditsButton != null)
			{
				creditsButton.onClick.AddListener(OnClickCredits);
			}
			
			if (achievementsButton != null)
			{
				achievementsButton.onClick.AddListener(OnClickAchievements);
			}
			
			closeButton.onClick.AddListener(OnClickClose);

			UpdateCurrentState();
		}

		public void OnWindowShown()
		{
			// Recorded on each show so close returns to whichever window was focused at that
			// moment.
			previousWindow = windowService.Reference.FocussedWindow;

			var multiplayerServiceInstance = Service<MultiplayerService>.Instance;
			serverVersionText.text = multiplayerServiceInstance.ServerVersion;

			clientVersionText.text =
				$"v{buildserverConfig.bundleVersion}.{buildserverConfig.buildNumber}: {pangeaService.Reference.Settings.CurrentEnvironment.ToUpper()}";
			
			userIDText.text = userDataService.Reference.UserData.UserID;

			// Final icon state: the Google Play icon shows when signed in to game activities, the
			// Game Center icon stays hidden, and the Kongregate icon shows for non-guests. The
			// guest notice appears only for a guest who is also not signed in.
			bool isGuest = KongregateAPI.GetAPI().Services.IsGuest();
			bool isLoggedIn = Service<IGameActivitiesProvider>.Instance.IsLoggedIn;
			
			googlePlayIcon.gameObject.SetActive(false);
			gameCenterIcon.gameObject.SetActive(false);
			
			googlePlayIcon.gameObject.SetActive(isLoggedIn);
			kongIcon.gameObject.SetActive(!isGuest);
			
			guestNotification.gameObject.SetActive(isGuest && !isLoggedIn);
		}

		private void OnDestroy()
		{
			soundsFXToggle.onValueChanged.RemoveAllListeners();
			musicToggle.onValueChanged.RemoveAllListeners();
			
			if (supportButton != null)
			{
				supportButton.onClick.RemoveAllListeners();
			}

			if (eulaButton != null)
			{
				eulaButton.onClick.RemoveAllListeners();
			}

			if (creditsButton != null)
			{
				creditsButton.onClick.RemoveAllListeners();
			}

			closeButton.onClick.RemoveAllListeners();

			if (achievementsButton != null)
			{
				achievementsButton.onClick.RemoveAllListeners();
			}
		}

		private void OnClickClose()
		{
			// Reopens the recorded window rather than only hiding this one.
			windowService.Reference.Open(previousWindow);
		}

		protected override void ShowSelf(Action callback)
		{
			UpdateCurrentState();
			backgroundCanvasGroup.alpha = 0f;
			// Starts the popup 1800 units above its resting place. It then slides to 0 over 0.5 s
			// with an overshooting ease.
			popupContentRectTransform.anchoredPosition = new Vector2(0f, 1800f);

			base.ShowSelf(callback);

			backgroundCanvasGroup.DOFade(1f, 0.3f);
			popupContentRectTransform.DOAnchorPosY(0f, 0.5f).SetEase(Ease.OutBack).SetUpdate(true);
		}

		private void UpdateCurrentState()
		{
			// The toggles show "on" when the sound is not muted, the reverse of the stored mute
			// flags.
			soundsFXToggle.isOn = !musicManager.Reference.IsSoundMuted;
			musicToggle.isOn = !musicManager.Reference.IsMusicMuted;

			// Only CappedAt60 counts as on; any other preference leaves the toggle off and the
			// label hidden.
			bool isSixtyFps = FrameRateUtil.FrameRate == FrameRateUtil.FrameRatePreference.CappedAt60;
			if (sixtyFpsToggle != null)
			{
				sixtyFpsToggle.isOn = isSixtyFps;
			}

			if (sixtyFpsLabel != null)
			{
				sixtyFpsLabel.active = isSixtyFps;
			}
		}

		protected override void HideSelf(Action callback)
		{
			backgroundCanvasGroup.DOFade(0f, 0.15f);
			// Slides the popup to 1800 units below over 0.25 s. base.HideSelf and its callback run
			// only after the slide completes.
			popupContentRectTransform.DOAnchorPosY(-1800f, 0.25f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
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
			kongregate.Mobile.OpenKongregateWindow(EULA_KEY);
		}

		private void OnClickSupport()
		{
			kongregate.Mobile.OpenKongregateWindow(SUPPORT_KEY);
		}

		private void OnSixtyFpsToggleChanged(bool isOn)
		{
			// On selects the 60 cap and off selects the 30 cap. Nothing here restores any other
			// preference.
			if (isOn)
			{
				FrameRateUtil.FrameRate = FrameRateUtil.FrameRatePreference.CappedAt60;
			}
			else
			{
				FrameRateUtil.FrameRate = FrameRateUtil.FrameRatePreference.CappedAt30;
			}

			// Refreshes the label to match the new cap. Setting the toggle to the value it already
			// has does not fire this handler again.
			UpdateCurrentState();
		}

		private void OnMusicToggleChanged(bool isOn)
		{
			// Inverts the toggle into the mute flag: on means not muted.
			musicManager.Reference.IsMusicMuted = !isOn;
			
		}
		private void OnSoundFXToggleChanged(bool isOn)
		{
			musicManager.Reference.IsSoundMuted = !isOn;
		}

		private void OnClickAchievements()
		{
			gameActivitiesProvider.Reference.ShowAchievements();
		}

		public void OnBackButtonPressed()
		{
			// Routes the hardware back button through the close button's listener.
			closeButton.onClick.Invoke();
		}
	}
}
