/*
 * Keeps the local player's mana gauge in step with game results: a label, an active fill image and
 * an inactive overlay. Listeners for ManaChanged and TurnStarted are added in OnGameInitialized
 * and removed in OnGameTerminated with the same handler and filter pairs. ManaChanged results
 * tween the fill to the new value, but only while no pending mana is counted. Other code can call
 * AddPendingMana once per expected unit and IncreaseManaValue as each unit lands, and until that
 * count drops back to zero, ManaChanged results are ignored.
 */
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.SceneManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class ManaDisplayController : PlayerDisplayController, IOnGameSceneStart
	{
		[SerializeField]
		private TextMeshProUGUI manaLabel;
		[SerializeField]
		private Image manaActive;
		[SerializeField]
		private Image manaInactive;
		[SerializeField]
		private Animator animator;
		[SerializeField]
		private AudioContext manaFillSound;
		
		private ServiceReference<IAudioService> audioManager = Framework.Core.ServiceLocator.ServiceLocator.GetReference<IAudioService>();
		
		/// <summary>
		/// Target of the fill tween, kept as a float so dividing by MaxMana yields a fraction
		/// rather than an integer quotient.
		/// </summary>
		private float displayedManaValue;
		private Tween manaTween;
		/// <summary>
		/// Units announced by AddPendingMana and not yet consumed by IncreaseManaValue;
		/// OnManaChanged does nothing while this is above zero.
		/// </summary>
		private int pendingMana;
		
		private ManaChanged savedManaResult;
		
		/// <summary>
		/// Clears both counters at scene start so a new game does not begin with the previous
		/// game's displayed or pending mana.
		/// </summary>
		public void OnGameSceneStart()
		{
			displayedManaValue = 0;
			pendingMana = 0;
		}
		
		protected override void OnGameInitialized()
		{
			base.OnGameInitialized();
			
			// TurnStarted is registered three times with different filters: an opponent's turn
			// goes to OnTurnEnded, the local player's turn goes to OnMyTurnStarted, and every turn
			// goes to OnAnyTurnStarted.
			resultQueue.AddResultListener<ManaChanged>(OnManaChanged, IsPlayerMe);
			resultQueue.AddResultListener<TurnStarted>(OnTurnEnded, IsPlayerNotMe);
			resultQueue.AddResultListener<TurnStarted>(OnMyTurnStarted, IsPlayerMe);
			resultQueue.AddResultListener<TurnStarted>(OnAnyTurnStarted);
			
			manaLabel.text = player.CurrentMana.ToString();
			manaLabel.gameObject.SetActive(false);
			// Mathf.Max keeps the divisor at least 1, so MaxMana 0 divides by 1; for example, 3 of
			// 5 mana gives a fill of 0.6.
			manaActive.fillAmount = (float)player.CurrentMana / Mathf.Max(1, player.MaxMana);
			manaInactive.gameObject.SetActive(true);
		}
		
		protected override void OnGameTerminated()
		{
			base.OnGameTerminated();
			
			resultQueue.RemoveResultListener<ManaChanged>(OnManaChanged, IsPlayerMe);
			resultQueue.RemoveResultListener<TurnStarted>(OnTurnEnded, IsPlayerNotMe);
			resultQueue.RemoveResultListener<TurnStarted>(OnMyTurnStarted, IsPlayerMe);
			resultQueue.RemoveResultListener<TurnStarted>(OnAnyTurnStarted);
		}
		
		/// <summary>
		/// Runs when the other player's turn starts, so it marks the local turn as over by showing
		/// the inactive overlay with a short punch-scale pulse.
		/// </summary>
		private void OnTurnEnded(TurnStarted gameResult)
		{
			manaInactive.gameObject.SetActive(true);
			manaInactive.transform.DOPunchScale(Vector3.one * 0.3f, 0.4f, 4, 0.3f);
		}
		
		private void OnMyTurnStarted(TurnStarted gameResult)
		{
			manaInactive.gameObject.SetActive(false);
			manaActive.transform.parent.DOPunchScale(Vector3.one * 0.3f, 0.4f, 4, 0.3f);
			manaActive.fillAmount = (float)player.CurrentMana / player.MaxMana;
		}
		
		private void OnAnyTurnStarted(TurnStarted gameResult)
		{
			manaLabel.gameObject.SetActive(true);
		}
		
		private void OnManaChanged(ManaChanged gameResult)
		{
			if(pendingMana > 0)
				return;
			
			SetCurrentManaValue(gameResult.NewValue);
		}
		
		public void IncreaseManaValue()
		{
			// Kill(true) completes the running tween before dropping it, so the fill snaps to that
			// tween's end value before the new tween starts.
			if(manaTween != null)
			{
				manaTween.Kill(true);
				manaTween = null;
			}
			
			// Each call adds exactly one unit to the gauge and consumes one pending unit.
			displayedManaValue++;
			SpendPendingMana();
			
			animator.SetTrigger("ManaGainPop");
			// The label shows the player's actual mana, while the fill animates toward
			// displayedManaValue, so the two can differ during a sequence of pending increments.
			manaLabel.text = player.CurrentMana.ToString();
			displayedManaValue.ToString();
			
			// For example, displayedManaValue 4 with MaxMana 8 tweens the fill to 0.5 over 0.6
			// seconds with an InCirc ease.
			manaTween = manaActive.DOFillAmount(displayedManaValue / player.MaxMana, 0.6f).SetEase(Ease.InCirc);
		}
		
		public void SetCurrentManaValue(int newManaValue)
		{
			if(manaTween != null)
			{
				manaTween.Kill(true);
				manaTween = null;
			}
			
			// Replaces the displayed value outright instead of stepping it, which is how a
			// ManaChanged result resyncs the gauge.
			displayedManaValue = newManaValue;
			
			manaLabel.text = player.CurrentMana.ToString();
			displayedManaValue.ToString();
			
			manaTween = manaActive.DOFillAmount(displayedManaValue / player.MaxMana, 0.6f).SetEase(Ease.InCirc);
		}
		
		public void AddPendingMana()
		{
			pendingMana++;
		}
		
		private void SpendPendingMana()
		{
			pendingMana--;
		}
	}
}
