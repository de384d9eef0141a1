/*
 * Animates a two-point LineRenderer growing from a start point to an end point over a given
 * duration. It is written as a coroutine, so a caller can wait until the line is fully drawn.
 */
using DG.Tweening;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    public class PlayLinkedLine : MonoBehaviour
    {
        [SerializeField] private LineRenderer lineRenderer;

        [SerializeField] private ParticleSystem targetParticle;

        public System.Collections.IEnumerator ShowLink(Vector3 @from, Vector3 to, float duration)
        {
            var linkGrow = DOTween.Sequence();
            // Both points start at from, so the line begins with zero length and only point 1
            // moves.
            lineRenderer.SetPosition(0, from);
            lineRenderer.SetPosition(1, from);

            float t = 0;
            // DOTween drives t from 0 to 1 with an in-out sine ease, and each update places point
            // 1 at Lerp(from, to, t). For example, t = 0.5 puts the tip halfway.
            linkGrow.Append(DOTween.To(() => t, (x) =>
                {
                    t = x;
                    lineRenderer.SetPosition(1, Vector3.Lerp(from, to, t));
                }, 1.0f, duration))
                .SetEase(Ease.InOutSine);
            linkGrow.Play();
            // The coroutine ends only when the sequence completes, which is what PlayLinkedEffect
            // waits on before holding and despawning links.
            yield return linkGrow.WaitForCompletion();
        }
    }
}
