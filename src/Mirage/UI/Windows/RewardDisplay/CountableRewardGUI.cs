/*
 * Base for reward panels that show a number, such as gold or gems. Subclasses call ShowAmount
 * after their own drop animation and HideAmount when leaving. The stored value doubles as
 * visibility state: 0 means hidden, so the first ShowAmount fades and pops the text in, and a
 * later one counts up from the shown number. HideText sets the value back to 0, so the next show
 * fades in again. The animation parameters are picked once in OnWindowInitialized from the window
 * orientation.
 */
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.UserInterface;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public abstract class CountableRewardGUI<A> : BaseRewardGUI where A : AnimationParams
    {
        [SerializeField] protected TextMeshProUGUI amountText = default;
        [SerializeField] protected TextMeshProUGUI typeText = default;
        [SerializeField] protected TextMeshProUGUI[] additionalTexts = default;

        [SerializeField] private AudioGroup dropSound = default;
        [SerializeField] private AudioGroup disappearSound = default;

        [SerializeField] private float showDuration = 0.5f;
        [SerializeField] private float waitDuration = 0.25f;
        [SerializeField] private float popDuration = 0.25f;

        [SerializeField] protected A portraitAnimationParams = default;
        [SerializeField] protected A landscapeAnimationParams = default;

        private A animationParams;
        protected A AnimationParams => animationParams;

        /// <summary>
        /// Last amount written to the text. 0 means the text is hidden or was never shown.
        /// </summary>
        private int value;

        /// <summary>
        /// If the target equals the stored value nothing runs. That includes a target of 0 while
        /// hidden, so an empty reward never fades in.
        /// </summary>
        protected void ShowAmount(int targetAmount)
        {
            if (value == targetAmount)
            {
                return;
            }

            if (value == 0)
            {
                Pelsara.Framework.Routines.Routine.Start(ShowText(targetAmount));
            }
            else
            {
                Pelsara.Framework.Routines.Routine.Start(UpdateText(targetAmount));
            }
        }

        protected void HideAmount()
        {
            HideText();
        }

        /// <summary>
        /// The orientation is read only here, so the parameters stay fixed for the life of the
        /// window.
        /// </summary>
        public override void OnWindowInitialized(Window window)
        {
            base.OnWindowInitialized(window);
            if (windowManager.Reference.GetOrientationID() == OrientationID.Landscape)
            {
                animationParams = landscapeAnimationParams;
            }
            else
            {
                animationParams = portraitAnimationParams;
            }

            // Without an amount text there is nothing to hide. The animation parameters are still
            // chosen.
            if (amountText == null)
            {
                return;
            }

            HideText();
        }

        /// <summary>
        /// The value is stored at the start, so a ShowAmount call made during the fade-in counts up
        /// instead of starting a second fade. The text grows to 1.2 while fading in over
        /// showDuration, then eases back to 1 over popDuration.
        /// </summary>
        private IEnumerator ShowText(int targetAmount)
        {
            value = targetAmount;
            amountText.text = value.ToString();
            amountText.DOAlpha(1, showDuration);
            amountText.transform.DOScale(1.2f, showDuration)
                .SetEase(Ease.OutSine);
            foreach (TextMeshProUGUI text in additionalTexts)
            {
                text.DOAlpha(1, showDuration);
            }
            yield return new WaitForSeconds(showDuration);

            amountText.transform.DOScale(1, popDuration)
                .SetEase(Ease.InCubic);
        }

        /// <summary>
        /// The displayed number is interpolated over popDuration plus waitDuration and rounded each
        /// frame. With the defaults 0.25 + 0.25, going from 100 to 200, the text reads 150 after
        /// 0.25 s.
        /// </summary>
        private IEnumerator UpdateText(int targetAmount)
        {
            amountText.transform.DOScale(1.2f, popDuration)
                .SetEase(Ease.OutCubic);

            for (float time = 0, duration = popDuration + waitDuration; time < duration; time += Time.deltaTime)
            {
                int v = Mathf.RoundToInt(Mathf.Lerp(value, targetAmount, time / duration));
                amountText.text = v.ToString();
                yield return null;
            }

            // The loop can stop short of the target, so the exact amount is written after it ends.
            value = targetAmount;
            amountText.text = value.ToString();

            amountText.transform.DOScale(1, popDuration)
                .SetEase(Ease.InCubic);
        }

        /// <summary>
        /// Fades the amount and the additional texts out and shrinks the amount to half size. It
        /// also resets the stored value so the next ShowAmount takes the fade-in path.
        /// </summary>
        private void HideText()
        {
            amountText.DOAlpha(0, showDuration);
            amountText.transform.DOScale(0.5f, showDuration)
                .SetEase(Ease.InSine);
            foreach (TextMeshProUGUI text in additionalTexts)
            {
                text.DOAlpha(0, showDuration);
            }
            value = 0;
        }

        protected void PlayDropSound()
        {
            dropSound.PlayRandom();
        }

        protected void PlayDisappearSound()
        {
            disappearSound.PlayRandom();
        }
    }
}
