using System;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Campaign;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// Button for one campaign stage: its name, whether it is completed, and the reward it gives.
	/// Locked stages cannot be clicked.
	/// </summary>
	public class CampaignButtonVisualizer : DataVisualizer<CampaignStage>
	{
		public event Action<CampaignStage> OnCampaignButtonClickEvent;

		[SerializeField]
		private Button button;

		[SerializeField]
		private TextMeshProUGUI stageName;

		[SerializeField]
		private GameObject completedIndicator;

		[SerializeField]
		private RewardCollectionVisualizer rewardVisualizer;

		[SerializeField]
		private CanvasGroup canvasGroup;

		[SerializeField]
		private float transitionDuration = 0.3f;

		private ServiceReference<ILocalizationService> localization;

		private void Awake()
		{
			button.onClick.AddListener(OnButtonClicked);
		}

		private void OnButtonClicked()
		{
			OnCampaignButtonClickEvent?.Invoke(Item);
		}

		protected override void OnDisplay()
		{
			stageName.text = localization.Reference.GetString("campaign-" + Item.Id);
			completedIndicator.SetActive(Item.Progress == Progress.Completed);
			button.interactable = Item.Progress != Progress.Locked;

			rewardVisualizer.Reset();
			rewardVisualizer.Initialize(Item.Reward);
			rewardVisualizer.Display();
		}

		/// <summary>
		/// Pooled buttons come back for other windows, so their listeners are dropped.
		/// </summary>
		protected override void OnReset()
		{
			OnCampaignButtonClickEvent = null;
			rewardVisualizer.Reset();
		}

		/// <summary>
		/// Fades the button in after delay seconds.
		/// </summary>
		public void TransitionIn(float delay)
		{
			canvasGroup.DOKill();
			canvasGroup.alpha = 0f;
			canvasGroup.DOFade(1f, transitionDuration).SetDelay(delay);
		}
	}
}
