/*
 * Shows the campaign groups as buttons. When one is picked, that button becomes a header above the
 * stage window it opens. OnWindowInitialized stores the instance in a static field, caches each
 * button's CanvasGroup and wires the back and tutorial buttons. OnGameSceneStart then builds the
 * staggered intro and the per-button click handlers, and does nothing if initialization has not
 * run. Buttons and campaignReferences are paired by index, and ShowTutorial opens index 0.
 * OnWindowFocus moves the buttons back into the layout, or on the first focus with the tutorial
 * unfinished it opens the tutorial group.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.UI.Widgets.Buttons;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	public class CampaignGroupWindow : Window, IOnWindowInitialized, IOnWindowFocus, IOnGameSceneStart, IOnBackButtonPressed
	{
		[SerializeField]
		private TextButtonSubPrefab backButton;

		[SerializeField]
		private string[] campaignReferences;

		[SerializeField]
		private Button[] campaignButtons;

		[SerializeField]
		private RectTransform stageParent;

		[SerializeField]
		private Background background;

		[SerializeField]
		private TextButtonSubPrefab tutorialButton;

		[SerializeField]
		private LayoutGroup campaignGroup;

		private CanvasGroup[] campaignButtonCanvasGroups;

		private ServiceReference<CampaignService> campaignService = new ServiceReference<CampaignService>();

		private ServiceReference<BackgroundController> backgroundController = new ServiceReference<BackgroundController>();

		private Sequence windowOpenSequence;

		private UnityAction[] groupButtonActions;

		private bool showStageInstantly;

		private bool hasBeenOpened;

		/// <summary>
		/// Set in OnWindowInitialized so the static Show can reach the window, which means Show
		/// can't work before then.
		/// </summary>
		private static CampaignGroupWindow campaignGroupWindow;

		private bool windowInitialized;

		public void OnWindowInitialized(Window window)
		{
			campaignGroupWindow = (CampaignGroupWindow)window;
			backButton.Instance.Button.onClick.AddListener(OnBackButtonClicked);
			// Each campaign button is expected to carry a CanvasGroup; all fades in this window
			// use these cached components.
			campaignButtonCanvasGroups = new CanvasGroup[campaignButtons.Length];
			for (int i = 0; i < campaignButtons.Length; i++)
			{
				campaignButtonCanvasGroups[i] = campaignButtons[i].GetComponent<CanvasGroup>();
			}
			if (campaignButtons.Length != campaignReferences.Length)
			{
				Debug.LogWarning("Not all campaignbuttons have a reference ID assigend");
			}
			tutorialButton.Instance.Button.onClick.AddListener(ShowTutorial);
			windowInitialized = true;
		}

		public void OnGameSceneStart()
		{
			if (!windowInitialized)
			{
				return;
			}
			// A new sequence is built on each scene start. It is paused at the end so it only
			// plays when OnWindowFocus restarts it.
			windowOpenSequence = DOTween.Sequence();
			windowOpenSequence.SetAutoKill(false);
			if (groupButtonActions == null)
			{
				groupButtonActions = new UnityAction[campaignButtons.Length];
			}
			for (int i = 0; i < campaignButtons.Length; i++)
			{
				string group = campaignReferences[i];
				Button button = campaignButtons[i];
				// Button 0 starts at 0.1s, button 1 at 0.05s and button 2 at 0s.
				float delay = 0.1f - 0.05f * (float)i;
				// Copied for each pass because the for-loop variable is shared, so a closure
				// capturing i would see its final value.
				int index = i;
				// Alpha is zeroed now and again when playback reaches the delay, so every restart
				// begins from invisible.
				campaignButtonCanvasGroups[index].alpha = 0f;
				windowOpenSequence.InsertCallback(delay, delegate
				{
					campaignButtonCanvasGroups[index].alpha = 0f;
				});
				windowOpenSequence.Insert(delay, campaignButtonCanvasGroups[index].DOFade(1f, 0.5f).SetEase(Ease.OutQuint));
				// From() makes each button rise from 2 world units below into its current place.
				windowOpenSequence.Insert(delay, button.transform.DOMove(button.transform.position + Vector3.up * -2f, 0.54f).SetEase(Ease.OutQuint).From());
				// Replaces the listener added by an earlier scene start, so each button keeps one.
				if (groupButtonActions[index] != null)
				{
					button.onClick.RemoveListener(groupButtonActions[index]);
				}
				groupButtonActions[index] = delegate
				{
					OnGroupButtonClicked(group, button);
				};
				button.onClick.AddListener(groupButtonActions[index]);
			}
			windowOpenSequence.Pause();
		}

		/// <summary>
		/// Completing the intro first fixes the button positions before the picked button is
		/// reparented and reshaped.
		/// </summary>
		private void OnGroupButtonClicked(string group, Button button)
		{
			backButton.gameObject.SetActive(false);
			tutorialButton.gameObject.SetActive(false);
			windowOpenSequence.Complete();
			campaignService.Reference.SelectGroup(group);
			button.transform.SetParent(stageParent);
			// Turning off the layout keeps the remaining buttons in place instead of closing the
			// gap left by the moved button.
			if (campaignGroup != null)
			{
				campaignGroup.enabled = false;
			}
			RectTransform buttonRect = (RectTransform)button.transform;
			// Over 0.25s the button becomes a banner across the top of stageParent. Its anchors
			// span the top edge from left to right, its pivot moves to top centre, its height
			// becomes 370 and its offset becomes zero.
			buttonRect.DOAnchorMin(new Vector2(0f, 1f), 0.25f).SetEase(Ease.InOutCirc);
			buttonRect.DOAnchorMax(new Vector2(1f, 1f), 0.25f).SetEase(Ease.InOutCirc);
			buttonRect.DOSizeDelta(new Vector2(0f, 370f), 0.25f).SetEase(Ease.InOutCirc);
			buttonRect.DOPivot(new Vector2(0.5f, 1f), 0.25f).SetEase(Ease.InOutCirc);
			buttonRect.DOLocalMove(new Vector3(0f, 185f), 0.25f).SetEase(Ease.InOutCirc);
			buttonRect.DOAnchorPos(new Vector2(0f, 0f), 0.25f).SetEase(Ease.InOutCirc);
			windowService.Reference.Open(WindowID.CampaignStageWindow);
			Button[] array = campaignButtons;
			// All buttons stay locked until OnWindowFocus re-enables them. The picked one fades to
			// full alpha while the rest fade out.
			foreach (Button button2 in array)
			{
				button2.interactable = false;
				if (button2 != button)
				{
					campaignButtonCanvasGroups[Array.IndexOf(campaignButtons, button2)].DOFade(0f, 0.2f);
				}
				else
				{
					campaignButtonCanvasGroups[Array.IndexOf(campaignButtons, button2)].DOFade(1f, 0.6f);
				}
			}
		}

		/// <summary>
		/// Opens the window straight onto the group at kingdomIndex, an index into both
		/// campaignButtons and campaignReferences. showStageInstantly is true only during Open, so
		/// a focus handled inside Open skips the intro.
		/// </summary>
		public static void Show(int kingdomIndex)
		{
			campaignGroupWindow.showStageInstantly = true;
			campaignGroupWindow.Open();
			campaignGroupWindow.showStageInstantly = false;
			Button button = campaignGroupWindow.campaignButtons[kingdomIndex];
			campaignGroupWindow.OnGroupButtonClicked(campaignGroupWindow.campaignReferences[kingdomIndex], button);
		}

		private void OnBackButtonClicked()
		{
			windowService.Reference.Open(WindowID.MainMenuWindow);
		}

		public void OnWindowFocus()
		{
			backButton.gameObject.SetActive(true);
			tutorialButton.gameObject.SetActive(true);
			backgroundController.Reference.SetBackground(background);
			// Only the first focus with the tutorial unfinished opens the tutorial group. It
			// returns before the layout is restored, because OnGroupButtonClicked takes over the
			// view.
			if (!hasBeenOpened && !campaignService.Reference.TutorialCampaignFinished())
			{
				hasBeenOpened = true;
				ShowTutorial();
				return;
			}
			// Buttons go back under the layout group if there is one, otherwise under this window.
			// Calling SetAsLastSibling in index order rebuilds their original order.
			Transform transform = base.transform;
			if (campaignGroup != null)
			{
				transform = campaignGroup.transform;
				campaignGroup.enabled = true;
			}
			for (int i = 0; i < campaignButtons.Length; i++)
			{
				RectTransform rectTransform = (RectTransform)campaignButtons[i].transform;
				// Undoes the top-centre pivot that was set when the button became a banner.
				rectTransform.pivot = new Vector2(0.5f, 0.5f);
				campaignButtons[i].transform.SetParent(transform, false);
				campaignButtons[i].transform.SetAsLastSibling();
				campaignButtons[i].interactable = true;
			}
			((Transform)stageParent).SetAsLastSibling();
			if (!showStageInstantly)
			{
				windowOpenSequence.Restart();
			}
		}

		public void ShowTutorial()
		{
			Button button = campaignButtons[0];
			OnGroupButtonClicked(campaignReferences[0], button);
		}

		public void OnBackButtonPressed()
		{
			backButton.Instance.Button.onClick.Invoke();
		}
	}
}
