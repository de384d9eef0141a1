/*
 * DOAlpha tweens a TextMeshPro label's alpha from its current value to the target, over half a
 * second by default; WaitForCompletionEnumerator yields each frame until the tween is null,
 * inactive or complete, so a coroutine can wait on it.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenExtensions
    {
        public static Tweener DOAlpha(
            this TextMeshProUGUI text,
            float alpha,
            float duration = 0.5f)
        {
            return DOTween.To(
                () => text.alpha,
                x => text.alpha = x,
                alpha,
                duration);
        }

        public static IEnumerator WaitForCompletionEnumerator(this Tween tween)
        {
            while(tween != null && tween.IsActive() && !tween.IsComplete())
            {
                yield return null;
            }
        }
    }
}
