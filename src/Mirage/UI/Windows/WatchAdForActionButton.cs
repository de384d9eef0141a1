/*
 * Shows or hides its own GameObject by whether a rewarded video is available for the configured
 * placement, and reports clicks through OnClickedEvent. With selfManagedActivation, availability
 * is checked when the window shows and, if dynamicRefresh is set, every second until the window
 * hides. Otherwise it is checked when a rewarded video starts, and callers may also use
 * ToggleActivation.
 */
namespace Pelsara.Mirage.UI.Windows
{
	using System;
	using System.Collections;
	using Framework.Core.ServiceLocator;
	using Framework.Routines;
	using UnityEngine.Events;
	using Framework.UserInterface;
	using Framework.Attributes;
	using UnityEngine;
	using UnityEngine.UI;
	using Ads.RewardVideo;

	[RequireComponent(typeof(Button))]
	public class WatchAdForActionButton : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnWindowHide
	{
		private ServiceReference<IRewardedVideoManager> videoManager;

		[SerializeField]
		private RewardedVideoAdPlacement adPlacement;
		[SerializeField]
		[HideIf("selfManagedActivation", false)]
		private bool dynamicRefresh;

		[SerializeField]
		private bool selfManagedActivation = true;

		public event Action OnClickedEvent;
		private event Action onAdWatchedCallback;

		[SerializeField]
		private Button button;
		private Routine refreshRoutine;

		public void OnWindowHide()
		{
			// Stops the one-second polling started in OnWindowShow.
			if (refreshRoutine != null && refreshRoutine.Running)
			{
				refreshRoutine.Stop();
			}
		}

		private void Awake()
		{
			if (this.button == null)
			{
				// Falls back to the Button on this object, which RequireComponent guarantees.
				this.button = base.GetComponent<Button>();
			}

			this.button.onClick.AddListener(OnClickButton);
		}

		public void OnWindowInitialized(Window window)
		{
			// This subscription is removed again in OnDestroy.
			videoManager.Reference.OnRewardedVideoStarted += this.OnRewardedVideoStarted;
		}

		public void OnWindowShow()
		{
			if (selfManagedActivation)
			{
				this.UpdateAvailability();

				if (dynamicRefresh)
				{
					refreshRoutine = Routine.Start(UpdateRewardedVideoAvailabilityEnumerator());
				}
			}
		}

		private void OnRewardedVideoStarted()
		{
			if (!selfManagedActivation)
			{
				this.UpdateAvailability();
			}
		}

		public void SetOnAdWatchedCallback(Action targetOnWatchAdCallback)
		{
			this.onAdWatchedCallback = targetOnWatchAdCallback;
		}

		private void OnClickButton()
		{
			this.OnClickedEvent.Dispatch();
		}

		private void OnRewardVideoCallback(bool isSuccessfull, AdUnavailabilityReason feedback)
		{
			if (isSuccessfull)
			{
				// The watched callback runs only on success, but availability is refreshed either
				// way.
				this.onAdWatchedCallback.Dispatch();
			}

			this.UpdateAvailability();
		}

		private IEnumerator UpdateRewardedVideoAvailabilityEnumerator()
		{
			while (true)
			{
				this.UpdateAvailability();
				yield return new WaitForSeconds(1);
			}
		}

		private void UpdateAvailability()
		{
			this.gameObject.SetActive(videoManager.Reference.IsAvailable(this.adPlacement));
		}

		public void ToggleActivation(bool tryTurnOn)
		{
			// Turning on still leaves the button hidden when no ad is available.
			if (tryTurnOn)
			{
				this.UpdateAvailability();
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}

		private void OnDestroy()
		{
			if (this.button != null)
			{
				this.button.onClick.RemoveAllListeners();
			}

			videoManager.Reference.OnRewardedVideoStarted -= this.OnRewardedVideoStarted;
		}
	}
}
