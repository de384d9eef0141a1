/*
 * Projectile form of the ability effect. After the delay it plays the start cues and flies the
 * object to the target with DOTween along the configured path type. It then fires the end trigger
 * and despawns after the base class's despawn wait.
 */
using System.Collections;
using DG.Tweening;
using Pelsara.Mirage.Client.Tasks;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    public class PlayBoltEffect : PlayAbilityEffect
    {
        public PathTypes pathTypes;
        [SerializeField]
        private Ease pathEase = Ease.InExpo;
        
        /// <summary>
        /// Unlike the base routine, the delay wait runs even when delay is zero, and the end
        /// trigger follows the flight's completion instead of a fixed duration.
        /// </summary>
        public IEnumerator TriggerStartEffectRoutine(Vector3 startPosition, Vector3 targetPosition, float delay = 0.3f, float duration = 0.5f, float height = 2f)
        {
            yield return new WaitForSeconds(delay);
            PlayStartTrigger();

            switch (pathTypes)
            {
                case PathTypes.BoardToBoardStraight:
                    yield return BoardToBoardStraigth(targetPosition, duration);
                    break;
                case PathTypes.BoardToBoardCurved:
                    yield return BoardToBoardCurved(targetPosition, duration, height);
                    break;
                // The interface path types move nothing, so the end trigger follows straight after
                // the start cues.
                case PathTypes.BoardToInterfaceStraight:
                    break;
                case PathTypes.InterfaceToBoardStraight:
                    break;
            }
            
            PlayEndTrigger();
            
            Pelsara.Framework.Routines.Routine.Start(WaitForDespawn());
        }
        
        private IEnumerator BoardToBoardStraigth(Vector3 targetPosition, float duration)
        {
            Sequence projectilefire = DOTween.Sequence();

            projectilefire
                .Append(transform.DOMove(targetPosition, duration))
                .SetEase(pathEase);
            
            projectilefire.Play();

            yield return projectilefire.WaitForCompletion();
        }
        
        private IEnumerator BoardToBoardCurved(Vector3 targetPosition, float duration, float height)
        {
            Sequence projectilefire = DOTween.Sequence();
            
            // Y rises to height over the first half and drops to the target's Y over the second
            // half. Height is an absolute world Y. With duration 0.5, each half lasts 0.25 s.
            projectilefire
                .Append(transform.DOMoveY(height, duration/2f)).SetEase(Ease.OutCubic);
            
            projectilefire
                .Append(transform.DOMoveY(targetPosition.y, duration/2f)).SetEase(Ease.InCubic);
			
            // X and Z are inserted at time 0 and span the whole duration, so the horizontal move
            // runs alongside both vertical halves.
            projectilefire
                .Insert(0f, transform.DOMoveX(targetPosition.x, duration)).SetEase(pathEase);
            
            projectilefire
                .Insert(0f, transform.DOMoveZ(targetPosition.z, duration)).SetEase(pathEase);
            
            projectilefire.Play();

            yield return projectilefire.WaitForCompletion();
        }

        public enum PathTypes
        {
            BoardToBoardStraight,
            BoardToBoardCurved,
            BoardToInterfaceStraight,
            InterfaceToBoardStraight,
        }
    }
}
