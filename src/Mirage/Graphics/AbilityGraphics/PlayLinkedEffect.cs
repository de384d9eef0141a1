/*
 * Plays an ability effect that draws link lines from one start point to several target points,
 * either all at once or one after another. TriggerStartEffectRoutine waits the delay, calls
 * PlayStartTrigger, plays the particle and runs the path routine chosen by pathTypes. It then
 * calls PlayEndTrigger and starts WaitForDespawn. Each path routine spawns one pooled link per
 * usable target and drives its PlayLinkedLine.ShowLink growth. It then holds the finished lines
 * for one second and despawns them.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using UnityEngine;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Pooling;


namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    public class PlayLinkedEffect : PlayAbilityEffect
    {
        /// <summary>
        /// Parallel grows every link at the same time. Sequence grows them one by one, each after
        /// the previous one finishes.
        /// </summary>
        public enum PathTypes
        {
            Parallel,
            Sequence
        }

        public PathTypes pathTypes;

        public System.Collections.IEnumerator TriggerStartEffectRoutine(Vector3 startPosition, Vector3[] targetPositions, float delay = 0.3f, float duration = 0.5f)
        {
            yield return new WaitForSeconds(delay);
            PlayStartTrigger();
        
            if (particle != null)
            {
                particle.Play();
            }

            // A pathTypes value outside these two cases draws no links and goes straight to the
            // end trigger.
            switch (pathTypes)
            {
                case PathTypes.Parallel:
                    yield return Parallel(startPosition, targetPositions, duration);
                    break;
                case PathTypes.Sequence:
                    yield return Sequence(startPosition, targetPositions, duration);
                    break;
            }
            PlayEndTrigger();
            Routine.Start(WaitForDespawn());
        }

        System.Collections.IEnumerator Parallel(Vector3 startPosition, Vector3[] targetPositions, float duration)
        {
            // Both arrays match the target count, and a skipped target leaves its slot null in
            // each. This is why the despawn loop checks for null.
            var routines = new Routine[targetPositions.Length];
            var spawnedLinks = new PoolMember[targetPositions.Length];
            for (int i = 0; i < targetPositions.Length; i++)
            {
                // A zero vector at either end is treated as no position, and that target gets no
                // link. Because startPosition never changes, a zero start skips every target.
                if(targetPositions[i] == Vector3.zero || startPosition == Vector3.zero)
                    continue;
                // Both ends of each link are raised 0.2 units above the given points, so spawn
                // point and line ends stay level.
                spawnedLinks[i] = SimplePool.SpawnType(
                   Pooling.VisualEffectsPoolDataItem.GenericHealLinkAffected, startPosition + Vector3.up * 0.2f,
                    Quaternion.identity, 0);
                    routines[i] = Routine.Start(spawnedLinks[i].GetComponent<PlayLinkedLine>().ShowLink(startPosition + Vector3.up * 0.2f, targetPositions[i] + Vector3.up * 0.2f, duration));
            }
            // Waits until every started link has finished growing, then keeps all lines visible
            // for a fixed second before despawning them.
            yield return new WaitForRoutines(routines);
            yield return new WaitForSeconds(1.0f);
            for (int i = 0; i < spawnedLinks.Length; i++)
            {
                if(spawnedLinks[i] != null)
                    SimplePool.Despawn(spawnedLinks[i]);
            }
        }
        
        System.Collections.IEnumerator Sequence(Vector3 startPosition, Vector3[] targetPositions, float duration)
        {
            // Only the spawned links are tracked here, because each link routine is waited on as
            // it starts instead of being collected.
            var spawnedLinks = new PoolMember[targetPositions.Length];
            for (int i = 0; i < targetPositions.Length; i++)
            {
                if(targetPositions[i] == Vector3.zero || startPosition == Vector3.zero)
                    continue;
                spawnedLinks[i] = SimplePool.SpawnType(
                    Pooling.VisualEffectsPoolDataItem.GenericHealLinkAffected, startPosition + Vector3.up * 0.2f,
                    Quaternion.identity, 0);
                // Yielding each started link routine one at a time is what orders the links. For
                // example, 3 usable targets at duration 0.5 take about 1.5 s, followed by the 1 s
                // hold.
                yield return Routine.Start(spawnedLinks[i].GetComponent<PlayLinkedLine>().ShowLink(startPosition + Vector3.up * 0.2f, targetPositions[i]+ Vector3.up * 0.2f, duration));
            }
        
            yield return new WaitForSeconds(1.0f);
            for (int i = 0; i < spawnedLinks.Length; i++)
            {
                if(spawnedLinks[i] != null)
                    SimplePool.Despawn(spawnedLinks[i]);
            }
        }
    }
}
