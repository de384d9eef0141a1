/*
 * Shows a base's strength as a number label and moves offsetTransform vertically in proportion to
 * the remaining strength. OnInitialize reads the maximum from the Base tile object and sets the
 * display to it with zero duration, then listens for TileObjectStrengthChanged results aimed at
 * this object. Each change tweens animatedStrength toward the new value in a DOTween sequence. The
 * tween updates the label and the offset together, and each new SetStrength kills the previous
 * sequence so only one tween drives them.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public sealed class BaseStrengthIndicator : TileObjectResultTask
    {
        [SerializeField]
        private TextMeshPro label;
        [SerializeField]
        private Transform offsetTransform;
        [SerializeField]
        private Transform boltTargetTransform;

        [SerializeField]
        private float minHealthOffset;
        [SerializeField]
        private float maxHealthOffset;

        private ServiceReference<IGameService> gameService;

        private int maxStrength;
        private int currentStrength;
        private float animatedStrength;

        private Sequence strengthSequence;

        public Transform IndicatorPosition => boltTargetTransform;

        protected override void OnInitialize()
        {
            GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsResultForMe);

            // The tile object is cast to Board.Base, so this task must sit on a base; maxStrength
            // is also the divisor used by SetOffset.
            maxStrength = ((Board.Base) tileObject).Strength;

            SetStrength(maxStrength, 0f);
        }

        public override void OnReset()

        {
            GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsResultForMe);
        }

        private void OnStrengthChanged(TileObjectStrengthChanged gameResult)
        {
            // Negative strengths display as 0. Duration is one second plus 0.1 s per point
            // changed: from 20 to 12 the difference is 8, giving 1.8 s.
            var newStrength = Mathf.Max(0, gameResult.Strength);
            var difference = Mathf.Abs(currentStrength - newStrength);
            
            var duration = 1 + difference * 0.1f;

            SetStrength(newStrength, duration);
        }

        public Sequence SetStrength(int strength, float duration)
        {
            // currentStrength takes the target at once, so the next change measures its difference
            // from this target rather than from the value still being displayed.
            currentStrength = strength;

            // Killing the old sequence keeps two tweens from fighting over the label; the new
            // tween starts from the current animatedStrength, so an interrupted count carries on
            // from where it was shown.
            if (strengthSequence != null)
                strengthSequence.Kill();

            strengthSequence = DOTween.Sequence();

            strengthSequence.Append(DOTween.To(() =>
            {
                return animatedStrength;
            }, x =>
            {
                animatedStrength = x;

                SetOffset(animatedStrength);

                // The label shows the animated value rounded to the nearest whole number.
                label.text = Mathf.RoundToInt(animatedStrength).ToString();
            }, strength, duration));

            strengthSequence.Play();

            return strengthSequence;
        }

        private void SetOffset(float strength)
        {
            var localPosition = offsetTransform.localPosition;

            // Mathf.Lerp clamps its fraction to 0..1; with maxStrength 20 and strength 5 the
            // fraction is 0.25, so y lies a quarter of the way from minHealthOffset to
            // maxHealthOffset.
            localPosition.y = Mathf.Lerp(minHealthOffset, maxHealthOffset, strength / (float) maxStrength);

            offsetTransform.localPosition = localPosition;
        }
    }
}
