/*
 * Lists the stages of the campaign group selected in CampaignService and plays the stage a player
 * clicks. On show it sets the game type to Campaign, applies the group's name, description, icon
 * and background from the matching visualsPerId entry, builds one button per stage and replays the
 * slide-in. On hide the buttons are cleared. Focus changes show or hide the stage list, and on
 * focus the buttons come in one by one after what is left of the slide-in. While the tutorial
 * campaign is unfinished, the back button is hidden outside debug builds and the device back key
 * offers to quit.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.SafeAreaPlugin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	public class CampaignStageWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnWindowHide, IOnWindowUnfocus, IOnWindowFocus, IOnBackButtonPressed
	{
		private ServiceReference<CampaignService> campaignService = new ServiceReference<CampaignService>();

		private ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();

		private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

		private ServiceReference<BackgroundController> backgroundController = new ServiceReference<BackgroundController>();

		[SerializeField]
		private CampaignVisualsForId[] visualsPerId;

		[SerializeField]
		private TextButtonSubPrefab backButton;

		[SerializeField]
		private GameObject campaignButtonVisualizerPrefab;

		[SerializeField]
		private LayoutGroup buttonLayoutGroup;

		[SerializeField]
		private Image kingdomIcon;

		[SerializeField]
		private TextMeshProUGUI kingdomName;

		[SerializeField]
		private Image kingdomGraphics;

		[SerializeField]
		private TextMeshProUGUI kingdomDescription;

		private CanvasGroup debugBackButtonCanvasGroup;

		private List<CampaignButtonVisualizer> buttons;

		private Sequence openSequence;

		private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();

		public void OnWindowInitialized(Window window)
		{
			backButton.Instance.Button.onClick.AddListener(OnBackButtonClicked);
			openSequence = DOTween.Sequence();
			openSequence.SetAutoKill(false);
			// The safe area is applied before the position is read, so the slide-in ends at the
			// adjusted position. From() plays it from 15 units below over 0.35s.
			GetComponent<SetToSafeArea>().Update();
			openSequence.Append(base.transform.DOMove(base.transform.position + Vector3.up * -15f, 0.35f).From());
			if (Debug.isDebugBuild)
			{
				// Debug builds get a CanvasGroup on the back button, so OnWindowShow can dim it
				// during the tutorial instead of hiding it.
				debugBackButtonCanvasGroup = ((Component)backButton).gameObject.AddComponent<CanvasGroup>();
			}
		}

		/// <summary>
		/// Called by Populate for each new visualizer, so a stage click goes straight to PlayStage.
		/// </summary>
		private void OnCampaignButtonCreated(CampaignButtonVisualizer campaignButtonVisualizer)
		{
			campaignButtonVisualizer.OnCampaignButtonClickEvent += OnCampaignButtonClicked;
		}

		private void OnCampaignButtonClicked(CampaignStage campaignStage)
		{
			campaignService.Reference.PlayStage(campaignStage);
		}

		private void OnBackButtonClicked()
		{
			Close();
		}

		private void Populate()
		{
			// The kept list drives the timed button transitions in OnWindowFocus.
			buttons = buttonLayoutGroup.Populate<CampaignStage, CampaignButtonVisualizer>(campaignService.Reference.SelectedGroup.Stages, campaignButtonVisualizerPrefab, OnCampaignButtonCreated);
		}

		public void OnWindowShow()
		{
			gameDataService.Reference.GameType = GameType.Campaign;
			if (!campaignService.Reference.TutorialCampaignFinished())
			{
				if (Debug.isDebugBuild && debugBackButtonCanvasGroup != null)
				{
					debugBackButtonCanvasGroup.alpha = 0.2f;
				}
				((Component)backButton).gameObject.SetActive(Debug.isDebugBuild);
			}
			else
			{
				if (Debug.isDebugBuild && debugBackButtonCanvasGroup != null)
				{
					debugBackButtonCanvasGroup.alpha = 1f;
				}
				((Component)backButton).gameObject.SetActive(true);
			}
			// Every entry whose databaseId matches the group's Id is applied, so with duplicates
			// the last one wins. With no match, the previous group's visuals stay.
			for (int i = 0; i < visualsPerId.Length; i++)
			{
				if (visualsPerId[i].databaseId == campaignService.Reference.SelectedGroup.Id)
				{
					kingdomIcon.sprite = visualsPerId[i].icon;
					((TMP_Text)kingdomName).text = localization.Reference.GetString(visualsPerId[i].nameKey).ToUpper();
					((TMP_Text)kingdomDescription).text = localization.Reference.GetString(visualsPerId[i].descriptionKey).ToUpper();
					backgroundController.Reference.SetBackground(visualsPerId[i].bg);
					kingdomGraphics.sprite = visualsPerId[i].bgVisuals;
				}
			}
			Populate();
			openSequence.Restart();
		}

		/// <summary>
		/// Clearing on hide makes OnWindowShow rebuild the list for whichever group is selected
		/// next.
		/// </summary>
		public void OnWindowHide()
		{
			buttonLayoutGroup.Clear();
		}

		public void OnWindowUnfocus()
		{
			((Component)buttonLayoutGroup).gameObject.SetActive(false);
		}

		public void OnWindowFocus()
		{
			((Component)buttonLayoutGroup).gameObject.SetActive(true);
			// Buttons wait for the rest of the slide-in, then follow 0.137s apart. With 0.1s of
			// the 0.35s sequence elapsed, button 0 waits 0.25s and button 2 waits 0.524s.
			float timeout = openSequence.Duration() - openSequence.Elapsed();
			for (int i = 0; i < buttons.Count; i++)
			{
				buttons[i].TransitionIn(timeout + 0.137f * (float)i);
			}
		}

		public void OnBackButtonPressed()
		{
			// When the back button is hidden during the tutorial, the device back key asks to quit
			// the application; cancel does nothing.
			if (((Behaviour)backButton.Instance).isActiveAndEnabled)
			{
				backButton.Instance.Button.onClick.Invoke();
				return;
			}
			InfoPopupWindow.ShowConfirmOrCancel("Message", localization.Reference.GetString("game_quit"), delegate
			{
				Application.Quit();
			}, delegate
			{
			});
		}
	}
}
