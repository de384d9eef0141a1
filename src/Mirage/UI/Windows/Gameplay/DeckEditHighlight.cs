/*
 * Fades a highlight canvas group in and out and tracks the intended state, so repeated Enable or
 * Disable calls do nothing. When the window is shown, the highlight is reset to hidden without
 * animation.
 */
using DG.Tweening;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class DeckEditHighlight : MonoBehaviour, IOnWindowShow
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private float fadeDuration = 0.2f;

        private bool active;
        private Tweener fadeTween;

        public void OnWindowShow()
        {
            active = false;

            canvasGroup.gameObject.SetActive(false);
            canvasGroup.alpha = 0f;

            if (fadeTween != null)
            {
                fadeTween.Kill();
                fadeTween = null;
            }
        }

        public void Enable()
        {
            if (active)
                return;

            active = true;

            // Killing the previous tween stops a pending fade-out's OnComplete from deactivating
            // the object after it has been re-enabled.
            if (fadeTween != null)
            {
                fadeTween.Kill();
                fadeTween = null;
            }

            canvasGroup.gameObject.SetActive(true);
            fadeTween = canvasGroup.DOFade(1f, fadeDuration);
        }

        public void Disable()
        {
            if (!active)
                return;

            active = false;

            if (fadeTween != null)
            {
                fadeTween.Kill();
                fadeTween = null;
            }

            // The object is deactivated only after the fade to zero finishes, so the fade-out
            // stays visible.
            fadeTween = canvasGroup.DOFade(0f, fadeDuration)
                .OnComplete(() => canvasGroup.gameObject.SetActive(false));
        }
    }
}
