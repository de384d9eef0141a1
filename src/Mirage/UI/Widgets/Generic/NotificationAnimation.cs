/*
 * Pops a notification badge and its exclamation mark in from zero scale with DOTween each time the
 * object is enabled. When pulsate is set, an endless pulse of the mark follows. Both sequences are
 * built once in Start with auto-kill off, so they can be restarted.
 */
using DG.Tweening;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class NotificationAnimation
		: MonoBehaviour
	{
		//--Fields
		private Sequence openSequence;
		private Sequence loopSequence;

		[SerializeField] Transform exclamation;
		[SerializeField] bool pulsate = true;

		//--Methods
		private void Start()
		{
			this.openSequence = DOTween.Sequence();
			this.openSequence.SetAutoKill(false);
			this.openSequence.Insert(0f, this.transform.DOScale(Vector3.zero, 0f));
			this.openSequence.Insert(0f, this.exclamation.DOScale(Vector3.zero, 0f));
			this.openSequence.Insert(.1f, this.transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack));
			this.openSequence.Insert(.35f, this.exclamation.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack));

			if (this.pulsate)
			{
				this.openSequence.OnComplete(this.OnOpenComplete);
			}

			this.loopSequence = DOTween.Sequence();
			this.loopSequence.SetAutoKill(false);
			this.loopSequence.SetLoops(-1);
			this.loopSequence.Pause();
			this.loopSequence.Insert(0f, this.exclamation.DOScale(Vector3.one, 0f));
			// One pulse cycle grows the mark to 1.2 between 0.5 and 1.25 s, shrinks it back
			// between 1.5 and 2.65 s, then holds for an appended 0.5 s before looping.
			this.loopSequence.Insert(0.5f, this.exclamation.DOScale(Vector3.one * 1.2f, 0.75f).SetEase(Ease.InOutSine));
			this.loopSequence.Insert(1.5f, this.exclamation.DOScale(Vector3.one, 1.15f).SetEase(Ease.InOutSine));
			this.loopSequence.AppendInterval(0.5f);
		}

		public void OnDisable()
		{
			this.loopSequence?.Complete();
			this.loopSequence?.Pause();
			this.openSequence?.Complete();
		}

		public void OnEnable()
		{
			this.openSequence?.Restart(true);
		}

		private void OnOpenComplete()
		{
			this.loopSequence.Restart(true);
		}
	}
}
