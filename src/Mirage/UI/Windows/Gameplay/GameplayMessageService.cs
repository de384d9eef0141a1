/*
 * Shows short on-screen messages. On window initialisation it registers itself as the
 * GameplayMessageService and hides its canvas group. Show localises the key if asked, plays the
 * warning sound and runs one tween sequence that slides the text in from the left, holds it, then
 * slides it out to the right while fading.
 */
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class GameplayMessageService : MonoBehaviour, IOnWindowInitialized
	{
		[SerializeField]
		private CanvasGroup canvasGroup;
		[SerializeField]
		private Text text;
		[SerializeField]
		private Image backGround;
		[SerializeField]
		private AudioContext warningAudio;

		private Sequence sequence;

		private ServiceReference<ILocalizationService> localizationService;

		public void OnWindowInitialized(Window window)
		{
			Service<GameplayMessageService>.Register(this, true);

			canvasGroup.alpha = 0;
		}

		public void Show(string text, bool localize = true)
		{
			// A new message is dropped, not queued, while the previous sequence is still playing.
			if (sequence != null && sequence.IsPlaying()) return;

			if (localize)
				text = localizationService.Reference.GetString(text);

			warningAudio.Play(0);

			// Timing: the text starts at x = -200 and moves to 0 over 0.4 s while the group fades
			// in over 0.2 s. After a 1 s hold it moves to 200 while fading out, so one message
			// lasts about 1.8 s.
			sequence = DOTween.Sequence();
			var position = this.text.transform.localPosition;
			position.x = -200;
			this.text.transform.localPosition = position;
			// The text is set by a callback at the start of the sequence, upper-cased.
			sequence.AppendCallback(() => this.text.text = text.ToUpper());
			sequence.Append(canvasGroup.DOFade(1, 0.2f));
			sequence.Join(this.text.transform.DOLocalMoveX(0, 0.4f));
			sequence.AppendInterval(1f);
			sequence.Append(this.text.transform.DOLocalMoveX(200, 0.4f));
			sequence.Join(canvasGroup.DOFade(0, 0.2f));
			sequence.Play();
		}
	}
}
