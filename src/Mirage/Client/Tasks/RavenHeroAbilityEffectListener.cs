/*
 * Plays the raven hero's ability. It starts an ability loop on the hero pawn, plays the ability
 * audio, and spawns the affected effect on every affected tile, each aimed toward a random nearby
 * point. onFinished is called before the loop ends, so play continues while the pawn finishes
 * animating finishToAnimationEndTime later. Results with no affected tiles finish at once.
 */
using System.Collections;
using System;
using UnityEngine;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;

namespace Pelsara.Mirage.Client.Tasks
{
    public class RavenHeroAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private AudioContext AbilityAudio;
        [SerializeField]
        private float animationToEffectTime = 1f;
        [SerializeField]
        private float effectToFinishTime = 1f;
        [SerializeField]
        private float finishToAnimationEndTime = 1f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // Empty results finish immediately, without starting the pawn loop.
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Graphics.HeroPawn heroPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;

            // The end call below passes the same pair of values as this start call.
            heroPawn.StartAbilityLoop(3, 4);

            yield return new WaitForSeconds(animationToEffectTime);

            AbilityAudio.Play();

            Vector3[] positions = new Vector3[gameResult.AffectedTiles.Length];

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                positions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                // A random direction on the ground plane, normalized so the aim point sits one
                // unit from the tile. For example, (0.5, 0, -0.5) becomes about (0.71, 0, -0.71).
                Vector3 rayVector = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f)).normalized;

                Vector3 rayPosition = positions[i] + rayVector;

                SpawnEffectAtPosition(positions[i], Pooling.VisualEffectsPoolDataItem.RavenHeroAffected, 0.1f, 0, 1, true, rayPosition);
            }

            yield return new WaitForSeconds(effectToFinishTime);

            // Called before the pawn's loop ends, so the next result can start while the raven is
            // still animating.
            onFinished();

            yield return new WaitForSeconds(finishToAnimationEndTime);

            heroPawn.EndAbilityLoop(3, 4);
        }
    }
}
