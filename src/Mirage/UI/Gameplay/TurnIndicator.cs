/*
 * Plays a "your turn" or "enemy turn" banner on each TurnStarted result and forwards turn-timer
 * updates to TimerDisplay. Window initialization subscribes to game start and end. Game start
 * registers the TurnStarted listener and the timer handler, and game end removes the timer
 * handler. The result is not finished until the banner's final callback clears
 * turnAnimationIsPlaying, which a per-frame routine polls.
 */
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Timers;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Gameplay
{
	public class TurnIndicator : MonoBehaviour, IOnWindowInitialized
	{
		[ SerializeField ]
		private Image yourTurnImage;
		[ SerializeField ]
		private Image enemyTurnImage;
		[ SerializeField ]
		private TimerDisplay timer;
		[ SerializeField ]
		private AudioContext playerTurnAudio;
		[ SerializeField ]
		private AudioContext enemyTurnAudio;

		private ServiceReference< IGameService > gameService = null;
		private ServiceReference< TimerService > timerService = null;

		private Action turnFinishTask = null;
		/// <summary>
		/// True while a banner sequence runs. It is set in OnTurnStarted, cleared by the sequence's
		/// last callback, and polled by the routine that finishes the result.
		/// </summary>
		private bool turnAnimationIsPlaying = false;

		public void OnWindowInitialized( Window window )
		{
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
		}

		private void OnGameInitialized()
		{
			GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
			resultQueue.AddResultListener< TurnStarted >( OnTurnStarted );

			yourTurnImage.gameObject.SetActive( false );
			enemyTurnImage.gameObject.SetActive( false );
			timer.gameObject.SetActive( false );

			timerService.Reference.TurnTimerUpdated += OnTimerUpdate;
			// Called once right away so the timer reflects the current remaining time without
			// waiting for the first update event.
			OnTimerUpdate( timerService.Reference.RemainingTurnTime );
		}

		private void OnGameTerminated()
		{
			timerService.Reference.TurnTimerUpdated -= OnTimerUpdate;
		}

		private void OnTimerUpdate( TimeSpan timeSpan )
		{
			timer.Display();
		}

		private void OnTurnStarted( TurnStarted gameResult, Action finishTask )
		{
			// The timer is hidden during the banner, and the next timer update's Display call
			// shows it again.
			timer.gameObject.SetActive( false );

			// If a banner is already playing, a second TurnStarted does not start another one. It
			// only waits for the running banner to end.
			if(turnAnimationIsPlaying == false)
			{
				turnAnimationIsPlaying = true;
				ShowTurnStatus( gameResult.Player == gameService.Reference.LocalPlayer );
			}

			// The routine is declared before it is assigned so the lambda can stop itself. Once
			// the flag is false, it calls finishTask once and stops.
			Routine routine = null;
			routine = Routine.Update(() => 
			{
				if(turnAnimationIsPlaying == false)
				{
					finishTask();
					routine.Stop();
				}
			} );
		}

		private void ShowTurnStatus( bool isLocalPlayer )
		{
			// The local player gets the "your turn" image and audio, and anyone else gets the
			// enemy ones.
			Image turnImage = isLocalPlayer == false ? enemyTurnImage : yourTurnImage;
			AudioContext turnAudio = isLocalPlayer == false ? enemyTurnAudio : playerTurnAudio;

			// The image starts 180 units above its final place, at zero scale and fully
			// transparent.
			Vector3 targetPosition = Vector3.up * 180;

			turnImage.gameObject.SetActive( true );
			turnAudio.Play();
			turnImage.transform.localScale = Vector3.zero;
			turnImage.transform.localPosition = targetPosition;
			turnImage.color = new Color( 1, 1, 1, 0 );

			// Timeline: scale and fade in over 0 to 0.3 s while moving down over 0 to 0.7 s. It
			// holds until 1.6 s, fades and shrinks out from 1.6 to 1.9 s, then runs the callback.
			Sequence sequence = DOTween.Sequence();
			sequence.Append( turnImage.transform.DOScale( Vector3.one, 0.3f ).SetEase( Ease.OutSine ) );
			sequence.Join( turnImage.transform.DOLocalMove( Vector3.zero, 0.7f ).SetEase( Ease.OutSine ) );
			sequence.Join( turnImage.DOFade( 1, 0.3f ).SetEase( Ease.InCirc ) );
			sequence.AppendInterval( 0.9f );

			sequence.Append( turnImage.DOFade( 0, 0.3f ) );
			sequence.Join( turnImage.transform.DOScale( Vector3.zero, 0.3f ) );
			// Hiding the image and clearing the flag here is what lets the polling routine in
			// OnTurnStarted finish the result.
			sequence.AppendCallback( () =>
			{
				turnImage.gameObject.SetActive( false );
				OnTurnAnimationFinished();
			} );

			sequence.Play();
		}

		private void OnTurnAnimationFinished()
		{
			turnAnimationIsPlaying = false;
		}
	}
}
