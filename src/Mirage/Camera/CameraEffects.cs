/*
 * Registers itself as the CameraEffects service while it exists and shakes this object's position
 * with a DOTween shake. Any shake still running is killed first, so only one plays at a time. When
 * a shake completes, its tween is killed.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Mirage.Camera
{
    public class CameraEffects : MonoBehaviour
    {
        private Tweener activeTween;
        
        private void Awake()
        {
            Service<CameraEffects>.Register(this);
        }

        private void OnDestroy()
        {
            Service<CameraEffects>.Unregister();
        }

        /// <summary>
        /// Returns the tween so callers can chain onto it. vibrato, randomness, snapping and
        /// fadeOut pass straight through to DOShakePosition.
        /// </summary>
        public Tweener Shake(float duration, Vector3 strength, int vibrato = 15, float randomness = 40, bool snapping = false, bool fadeOut = true)
        {
            KillActiveTween();
            activeTween = transform.DOShakePosition(duration, strength, vibrato, randomness, snapping, fadeOut).OnComplete(MoveToRestPosition);
            return activeTween;
        }

        private void MoveToRestPosition()
        {
            KillActiveTween();
        }

        private void KillActiveTween()
        {
            if (activeTween != null)
            {
                activeTween.Kill();
            }
        }
    }
}
