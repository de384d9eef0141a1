/*
 * Runs the battle mode screen, where a player picks casual or ranked play. The other mode button
 * hides, the picked one slides up and the deck picker fades in. OnWindowInitialized wires the
 * button listeners and builds two DOTween sequences once; later view changes restart or complete
 * them rather than rebuild them. The chosen mode is stored as the game data GameType and announced
 * through OnGameModeSelectedEvent. When focus comes back from matchmaking, deck selection or the
 * rewards popup, that stored type decides which mode view is restored. Back first leaves a mode
 * view for the mode buttons, then goes to the main menu.
 */
using System;
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.UI.Widgets.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	public sealed class BattleModeStartWindow : ModeStartWindow, IOnBackButtonPressed
	{
		/// <summary>
		/// Raised after a mode view opens, carrying the GameType that was just stored.
		/// </summary>
		public event Action<GameType> OnGameModeSelectedEvent;

		private void DispatchGameModeSelectedEvent(GameType gameType)
		{
			if (OnGameModeSelectedEvent != null)
			{
				OnGameModeSelectedEvent(gameType);
			}
		}

		[SerializeField]
		private Button casualButton;

		[SerializeField]
		private Button rankedButton;

		[SerializeField]
		private RectTransform[] buttons;

		[SerializeField]
		private GameObject deckSelect;

		[SerializeField]
		private CanvasGroup deckGroup;

		[SerializeField]
		private TextButtonSubPrefab backButton;

		[SerializeField]
		private Button rankRewardsButton;

		private ServiceReference<IRankingService> rankingService = new ServiceReference<IRankingService>();

		private ServiceReference<UserDataService> userData = new ServiceReference<UserDataService>();

		private ServiceReference<BackgroundController> backgroundController = new ServiceReference<BackgroundController>();

		/// <summary>
		/// Auto-kill is turned off so this sequence survives completion and can be restarted each
		/// time the mode buttons are shown.
		/// </summary>
		private Sequence buttonShowSequence;

		private Sequence deckSelectSequence;

		private Window window;

		/// <summary>
		/// CreateTransitions must run here, because every later view change restarts or completes
		/// the sequences it builds.
		/// </summary>
		public override void OnWindowInitialized(Window window)
		{
			base.OnWindowInitialized(window);
			this.window = window;
			windowService.Reference.OnFocusWindowChangedEvent += OnFocusWindowChangedEvent;
			casualButton.onClick.AddListener(OpenCasualStartScreen);
			rankedButton.onClick.AddListener(OpenRankedStartScreen);
			backButton.Instance.Button.onClick.AddListener(OnBackClick);
			rankRewardsButton.onClick.AddListener(OnRewardsClick);
			CreateTransitions();
		}

		/// <summary>
		/// Each button's current anchored Y is taken as its rest position, so the buttons must sit
		/// in their laid-out places when this runs. The show sequence activates each button, makes
		/// it transparent and drops it 500 units, then eases it back up and fades it in over 0.54s.
		/// </summary>
		private void CreateTransitions()
		{
			buttonShowSequence = DOTween.Sequence();
			buttonShowSequence.SetAutoKill(false);
			int num = 0;
			RectTransform[] array = buttons;
			foreach (RectTransform rectTransform in array)
			{
				CanvasGroup canvasGroup = rectTransform.GetComponent<CanvasGroup>();
				Vector2 anchoredPosition = rectTransform.anchoredPosition;
				float startY = anchoredPosition.y;
				// Staggers the buttons: index 0 starts at 0.1s, index 1 at 0.05s and index 2 at
				// 0s.
				float startTime = 0.1f - 0.05f * (float)num;
				float duration = 0.54f;
				buttonShowSequence.InsertCallback(0f, delegate
				{
					rectTransform.gameObject.SetActive(true);
					canvasGroup.alpha = 0f;
					rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, startY - 500f);
				});
				buttonShowSequence.Insert(startTime, rectTransform.DOAnchorPosY(startY, duration).SetEase(Ease.OutQuint));
				buttonShowSequence.Insert(startTime, canvasGroup.DOFade(1f, duration));
				num++;
			}
			deckSelectSequence = DOTween.Sequence();
			deckSelectSequence.SetAutoKill(false);
			// From() plays these tweens from the offset state to the current one, so the deck
			// panel rises 15 units into place with overshoot and fades in from zero alpha.
			deckSelectSequence.Insert(0.2333f, deckSelect.transform.DOLocalMove(deckSelect.transform.localPosition + Vector3.up * -15f, 0.5f).From().SetEase(Ease.OutBack));
			deckSelectSequence.Insert(0.233f, deckGroup.DOFade(0f, 0.3f).From());
		}

		/// <summary>
		/// Acts only when this window is the one gaining focus. Returning from matchmaking, deck
		/// selection or rank rewards keeps the player in the mode they had. Any other previous
		/// window resets the screen to the mode buttons.
		/// </summary>
		private void OnFocusWindowChangedEvent(IWindow oldWindow, IWindow newWindow)
		{
			if (oldWindow != null && newWindow != null && (!(newWindow.ID != window.ID)))
			{
				if (oldWindow.ID == WindowID.MatchmakingWindow || oldWindow.ID == WindowID.DeckSelectionPopupWindow || oldWindow.ID == WindowID.RankRewardsPopupWindow)
				{
					// Any GameType other than Casual, including Campaign, restores the ranked
					// view.
					if (gameDataService.Reference.GameType == GameType.Casual)
					{
						OpenCasualStartScreen();
					}
					else
					{
						OpenRankedStartScreen();
					}
				}
				else
				{
					OpenModeSelectScreen();
				}
			}
		}

		/// <summary>
		/// Undoes SetView by hiding the deck picker and making every mode button clickable again.
		/// Restarting the show sequence reactivates the buttons that SetView hid.
		/// </summary>
		private void OpenModeSelectScreen()
		{
			backgroundController.Reference.SetBackground(Background.Standard);
			deckSelect.gameObject.SetActive(false);
			RectTransform[] array = buttons;
			foreach (RectTransform rectTransform in array)
			{
				Button component = rectTransform.GetComponent<Button>();
				component.interactable = true;
			}
			buttonShowSequence.Restart();
		}

		/// <summary>
		/// The type is stored before the event fires, so the stored value already matches the event
		/// argument when listeners run.
		/// </summary>
		private void OpenCasualStartScreen()
		{
			gameDataService.Reference.GameType = GameType.Casual;
			SetView(casualButton);
			backgroundController.Reference.SetBackground(Background.Casual);
			DispatchGameModeSelectedEvent(GameType.Casual);
		}

		private void OpenRankedStartScreen()
		{
			gameDataService.Reference.GameType = GameType.Ranked;
			SetView(rankedButton);
			backgroundController.Reference.SetBackground(Background.Ranked);
			DispatchGameModeSelectedEvent(GameType.Ranked);
		}

		private void OnRewardsClick()
		{
			windowService.Reference.Open(WindowID.RankRewardsPopupWindow);
		}

		/// <summary>
		/// Completing the show sequence first snaps every button to its rest position and full
		/// alpha, so a running intro can't fight the hide and slide. The picked button is disabled
		/// rather than hidden so it stays visible above the deck view. It must be in the buttons
		/// array, since the match is made by GameObject.
		/// </summary>
		public void SetView(Button button)
		{
			buttonShowSequence.Complete();
			button.interactable = false;
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i].gameObject != button.gameObject)
				{
					buttons[i].gameObject.SetActive(false);
				}
				else
				{
					StartCoroutine(TransitionDeckSelect(buttons[i]));
				}
			}
		}

		/// <summary>
		/// An active deck picker means a mode view is open, so back returns to the mode buttons
		/// instead of leaving the window.
		/// </summary>
		private void OnBackClick()
		{
			if (deckSelect.gameObject.activeSelf)
			{
				OpenModeSelectScreen();
			}
			else
			{
				windowService.Reference.Open(WindowID.MainMenuWindow);
			}
		}

		/// <summary>
		/// Moves the chosen button to anchored Y 0 over 0.266s while the deck sequence plays; the
		/// coroutine then only waits for that sequence to finish.
		/// </summary>
		private IEnumerator TransitionDeckSelect(RectTransform activeButton)
		{
			deckSelect.gameObject.SetActive(true);
			deckSelectSequence.Restart();
			float y = 0f;
			activeButton.DOAnchorPosY(y, 0.266f).SetEase(Ease.InOutCirc);
			yield return deckSelectSequence.WaitForCompletion();
		}

		protected override void OnStartButtonClick()
		{
			windowService.Reference.Open(WindowID.MatchmakingWindow);
		}

		/// <summary>
		/// Sends the device back key through the same click listeners as the on-screen button, so
		/// both follow OnBackClick.
		/// </summary>
		public void OnBackButtonPressed()
		{
			backButton.Instance.Button.onClick.Invoke();
		}
	}
}
