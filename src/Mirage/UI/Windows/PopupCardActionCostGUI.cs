/*
 * Shows a confirm dialog with a title, message, action label and optional gold and wildcard costs.
 * The action button pulses only when the player holds enough of both resources. Show stores a
 * confirm callback and a cancel callback. Both the action and close buttons run Hide; close first
 * drops the confirm callback, so the dispatch that follows the hide animation picks the cancel
 * callback instead. Cleanup then resets the popup to its hidden start pose and deactivates it,
 * ready for the next Show.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Widgets.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	public class PopupCardActionCostGUI : MonoBehaviour, IOnWindowInitialized, IOnBackButtonPressed
	{
		[SerializeField] private TextMeshProUGUI titleText;
		[SerializeField] private TextMeshProUGUI messageLabel;
		[SerializeField] private Button closeButton;
		[SerializeField] private Button actionButton;
		[SerializeField] private TextMeshProUGUI actionLabelText;
		[SerializeField] private Image background;
		[SerializeField] private RectTransform popupRectTransform;
		[SerializeField] private CanvasGroup popupCanvasGroup;
		
		[SerializeField] private SingleCostDisplayGUI goldCostDisplayGUI;
		[SerializeField] private SingleCostDisplayGUI wildcardCostDisplayGUI;
		
		[SerializeField] private ButtonHighlightSubPrefab highlightSubPrefab;

		private readonly ServiceReference<IResourceService> resourceService;
		private Action callbackAction;
		private Action cancelCallback;
		
		public void OnWindowInitialized(Window window)
		{
			closeButton.onClick.AddListener(OnClickClose);
			actionButton.onClick.AddListener(OnClickAction);

			gameObject.SetActive(false);
			// Puts the popup in its hidden start pose before the first Show.
			Cleanup();
		}

		public void Show(string title, string message, string buttonLabel, Action onConfirmCallback, Action onCancelCallback = null, bool animated = true, int goldCost = -1, int wildcardCost = -1)
		{
			titleText.text = title;
			messageLabel.text = message;
			actionLabelText.text = buttonLabel;

			callbackAction = onConfirmCallback;
			cancelCallback = onCancelCallback;
			
			// Costs default to -1 when the caller does not pass them.
			goldCostDisplayGUI.Show(goldCost);
			wildcardCostDisplayGUI.Show(wildcardCost);
			
			gameObject.SetActive(true);

			var bgTween = background.DOColor(new Color(0f, 0f, 0f, 0.8f), 0.2f);
			var popupTween = popupRectTransform.DOAnchorPosY(0f, 0.5f).SetEase(Ease.OutBack);
			var fadeInTween = popupCanvasGroup.DOFade(1f, 0.3f).SetDelay(0.2f);

			if (!animated)
			{
				// Complete jumps each tween to its end values, so a non-animated show appears in
				// its final state at once.
				bgTween.Complete();
				popupTween.Complete();
				fadeInTween.Complete();
			}

			int wildcardAmount = resourceService.Reference.GetAmount<WildCard>();
			int goldAmount = resourceService.Reference.GetAmount<Gold>();
			// A cost left at -1 is always met for a non-negative balance. For example, with 100
			// gold against a cost of 150, canAfford is false and no pulse is shown.
			bool canAfford = wildcardAmount >= wildcardCost && goldAmount >= goldCost;
			highlightSubPrefab.Instance.TogglePulse(canAfford);
		}

		private void Hide(bool animated = true)
		{
			var bgTween = background.DOColor(new Color(0f, 0f, 0f, 0f), 0.2f);
			// The callback and cleanup wait for this 0.5 s slide to end, or run at once when the
			// tweens are completed for a non-animated hide.
			var popupTween = popupRectTransform.DOAnchorPosY(-100f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
			{
				DispatchCallback();
				Cleanup();
			});
			var fadeOutTween = popupCanvasGroup.DOFade(0f, 0.3f).SetDelay(0.2f);
			
			if (!animated)
			{
				bgTween.Complete();
				popupTween.Complete();
				fadeOutTween.Complete();
			}
		}
		
		private void DispatchCallback()
		{
			// A null confirm callback is what marks the dialog as cancelled, whether by the close
			// button or back.
			if (callbackAction == null)
			{
				cancelCallback.Dispatch();
			}
			else
			{
				callbackAction.Dispatch();
			}
			
			// Both callbacks are cleared so a later hide cannot dispatch them a second time.
			callbackAction = null;
			cancelCallback = null;
		}

		private void Cleanup()
		{
			background.color = new Color(0f, 0f, 0f, 0f);
			// Leaves the popup 100 units above rest, so the next Show slides it down to 0.
			popupRectTransform.anchoredPosition = new Vector2(0f, 100f);
			popupCanvasGroup.alpha = 0f;
			titleText.text = string.Empty;
			messageLabel.text = string.Empty;
			goldCostDisplayGUI.gameObject.SetActive(false);
			wildcardCostDisplayGUI.gameObject.SetActive(false);
			
			gameObject.SetActive(false);
		}

		private void OnClickAction()
		{
			Hide();
		}

		private void OnDestroy()
		{
			closeButton.onClick.RemoveAllListeners();
			actionButton.onClick.RemoveAllListeners();
		}

		private void OnClickClose()
		{
			// Dropping the confirm callback makes the dispatch after the hide run the cancel
			// callback.
			callbackAction = null;
			Hide();
		}

		public void OnBackButtonPressed()
		{
			OnClickClose();
		}
	}
}
