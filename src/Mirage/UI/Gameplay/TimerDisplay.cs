/*
 * Shows the turn timer as a bar driven by one reusable DOTween sequence, where the remaining turn
 * time picks which frame of the sequence is shown. Start builds the sequence once. It runs an
 * entry animation, then drains the bar over the configured countdown, and adds five glow pulses
 * near the end. Display is called on timer updates. It hides the object once time is nearly out
 * and builds the sequence if Start has not run yet. It shows the background only inside the
 * countdown window, then restarts the sequence and seeks it to the elapsed position. OnWindowShow
 * hides the display until the next Display call.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Timers;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Gameplay
{
	public class TimerDisplay : MonoBehaviour, IOnWindowShow
	{
		[ SerializeField ]
		private Image progressBar;
		[ SerializeField ]
		private Image glow;
		[ SerializeField ]
		private Image background;

		private ServiceReference< IGameService > gameService = null;
		private ServiceReference< TimerService > timerService = null;

		private Sequence timerSequence = null;
		private float countdownConfig = 15.0f;

		private void Start()
		{
			// Start can be reached both from Unity and from Display, so this guard keeps the
			// sequence built only once.
			if(timerSequence != null)
				return;

			// The config value is divided by 1000 to give seconds, the unit every tween duration
			// below uses.
			countdownConfig = GeneralConfig.GetTimerCountdown() / 1000.0f;

			background.gameObject.SetActive( false );
			glow.color = new Color( 1, 1, 1, 0 );
			glow.transform.localScale = Vector3.zero;
			progressBar.fillAmount = 0;
			progressBar.transform.localScale = new Vector3( 1, 0, 1 );

			timerSequence = DOTween.Sequence();
			// Auto-kill is off so that Restart and Goto in Display can reuse the same sequence
			// after it completes.
			timerSequence.SetAutoKill( false );
			// From() makes the background travel from 200 units below its set position up into
			// place.
			timerSequence.Append( background.transform.DOBlendableLocalMoveBy( -Vector3.up * 200, 0.45f ).From().SetEase( Ease.OutBack ) );
			timerSequence.Append( progressBar.DOFillAmount( 1, 0.05f ).SetEase( Ease.InCirc ) );
			timerSequence.Join( progressBar.transform.DOScale( 1, 0.25f ) );
			timerSequence.Append( glow.DOFade( 1, 0.3f ) );
			timerSequence.Join( glow.transform.DOScale( Vector3.one + Vector3.up * 0.5f, 0.3f ) );
			timerSequence.Append( glow.DOFade( 0, 0.3f ) );
			timerSequence.Join( glow.transform.DOScale( 0, 0.3f ) );
			// The drain starts at 0.5 s and runs linearly for the countdown, so with a 15 s
			// countdown the bar is empty at 15.5 s of sequence time.
			timerSequence.Insert( 0.5f, progressBar.DOFillAmount( 0, countdownConfig ).SetEase( Ease.Linear ) );

			// Adds five glow pulses one second apart, ending one second before the countdown ends.
			// With a 15 s countdown the pulses start at 14, 13, 12, 11 and 10 s. Each one fades
			// in, fades out 0.3 s later, and scales down 0.6 s after it starts.
			for(int channel = 1; channel <= 5; channel++)
			{
				timerSequence.Insert( countdownConfig - channel, glow.DOFade( 1, 0.3f ) );
				timerSequence.Join( glow.transform.DOScale( Vector3.one + Vector3.up * 0.5f, 0.3f ) );
				timerSequence.Insert( countdownConfig + 0.3f - channel, glow.DOFade( 0, 0.3f ) );
				timerSequence.Insert( countdownConfig + 0.6f - channel, glow.transform.DOScale( 0, 0.3f ) );
			}
		}

		/// <summary>
		/// The display starts hidden whenever the window is shown, and Display turns it back on.
		/// </summary>
		public void OnWindowShow()
		{
			gameObject.SetActive( false );
		}

		public void Display()
		{
			var timeSpan = timerService.Reference.RemainingTurnTime;
			// Under 0.1 s remaining, the timer counts as expired and the whole object is hidden.
			if(timeSpan.TotalSeconds < 0.1f)
			{
				gameObject.SetActive( false );
				return;
			}

			if(gameObject.activeInHierarchy == false)
				gameObject.SetActive( true );

			// Display can run before Unity calls Start, for example while the object was inactive,
			// so the sequence is built on demand.
			if(timerSequence == null)
				Start();

			float time = (float) timerService.Reference.RemainingTurnTime.TotalSeconds;

			// Countdown plus 0.7 s is the length of the visible window. With a 15 s countdown and
			// 10 s remaining, the seek target is 15 + 0.7 − 10 = 5.7 s. With 15.7 s remaining it
			// is 0, the start of the entry animation.
			bool isShow = time <= countdownConfig + 0.7f;
			background.gameObject.SetActive( isShow == true );

			if(isShow == false)
				return;

			// Goto without the play flag leaves the sequence paused at that position, so each call
			// poses the bar for the current remaining time.
			timerSequence.Restart();
			timerSequence.Goto( countdownConfig + 0.7f - time );
		}
	}
}
