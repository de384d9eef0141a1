/*
 * Fades a CanvasGroup as a data visualizer: it starts transparent on Create, fades in to full
 * alpha on Display, and fades back out on Reset. Both fades use the serialized duration and ease.
 */
using UnityEngine;
using DG.Tweening;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class Fade : MonoBehaviour, IDataVisualizer
    {
        [SerializeField]
        private CanvasGroup transformToAnimate;

        [SerializeField]
        private float duration;

        [SerializeField]
        private Ease easeType;

        public void Create()
        {
            transformToAnimate.alpha = 0;
        }

        public void Display()
        {
            transformToAnimate.DOFade(1, duration).SetEase(easeType);
        }

        public void Release()
        {
            //Nothing to do for now
        }

        public void Reset()
        {
            // Reset tweens back to 0 rather than setting it, so the group is only transparent once
            // the fade ends.
            transformToAnimate.DOFade(0, duration).SetEase(easeType);
        }
    }
}
