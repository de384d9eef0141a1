/*
 * Animates rain of frogs: a sky effect at the world origin lasting the whole sequence, then one
 * toad per affected tile after a random delay, then an impact shape on each tile, then onFinished.
 * Toad and impact routines run independently. The shared toadDelays array pairs each impact with
 * its toad so both use the same offset. Toads for a remote player use a separate effect and face
 * the opposite way.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class RainOfFrogsEffectListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        [SerializeField]
        float toadFallMaxDelay;
        [SerializeField]
        float toadFadeDelay;

        ServiceReference<VisualsManager> visualsManager;
        ServiceReference<IAbilityEffectsService> abilityEffectsService;

        [SerializeField]
        float effectToToadTime = 1f;
        [SerializeField]
        float toadToImpactTime = 1f;
        [SerializeField]
        float impactToFinishTime = 1f;

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // The sky effect's duration is the sum of the three phase delays, 3 seconds with the
            // defaults.
            this.SpawnEffectAtPosition(
                Vector3.zero,
                VisualEffectsPoolDataItem.RainOfFrogs,
                duration: this.effectToToadTime + this.toadToImpactTime + this.impactToFinishTime
            );
            yield return new WaitForSeconds(this.effectToToadTime);

            var tilePositions = new Vector3[gameResult.AffectedTiles.Length];
            var toadDelays = new float[tilePositions.Length];

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                tilePositions[i] = this.visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                // Each delay is drawn from [0, toadFallMaxDelay]. With the field left at 0, all
                // toads start together.
                toadDelays[i] = UnityEngine.Random.Range(0, this.toadFallMaxDelay);

                Routine.Start(this.ShowToadEffect(tilePositions[i], toadDelays[i], gameResult.Player.GetPlayerType() == Configs.Players.PlayerType.RemotePlayer));
            }

            yield return new WaitForSeconds(this.toadToImpactTime);

            // Impacts start toadToImpactTime after the toads, and each reuses its toad's delay, so
            // every impact trails its own toad by that same interval.
            for (int i = 0; i < tilePositions.Length; i++)
            {
                Routine.Start(this.ShowImpactEffect(tilePositions[i], toadDelays[i]));
            }

            yield return new WaitForSeconds(impactToFinishTime);

            onFinished();
        }

        IEnumerator ShowToadEffect(Vector3 position, float delay, bool isRemotePlayer)
        {
            yield return new WaitForSeconds(delay);

            VisualEffectsPoolDataItem effect = VisualEffectsPoolDataItem.RainOfFrogsToad;
            if (isRemotePlayer)
            {
                effect = VisualEffectsPoolDataItem.RainOfFrogsToadRemote;
            }

            // Local toads face +z and remote toads face -z, through a look-at point one unit away.
            Vector3 direction = Vector3.forward;
            if (isRemotePlayer)
            {
                direction = -Vector3.forward;
            }

            // The toad lasts until the sequence ends plus toadFadeDelay. Subtracting its own delay
            // keeps that end aligned: with 1 s to impact, 1 s to finish, a 0.3 s delay and a 0.2 s
            // fade, it lasts 1+1-0.3+0.2 = 1.9 s.
            this.SpawnEffectAtPosition(
                position,
                effect,
                verticalOffset: 0f,
                delay: 0f,
                duration: this.impactToFinishTime + this.toadToImpactTime - delay + this.toadFadeDelay,
                lookAt: true,
                lookAtPosition: position + direction
            );
        }

        IEnumerator ShowImpactEffect(Vector3 position, float delay)
        {
            yield return new WaitForSeconds(delay);

            // The impact shape sits flush with the tile because verticalOffset is 0.
            this.SpawnEffectAtPosition(position, VisualEffectsPoolDataItem.GenericSpawnShape, verticalOffset: 0f);
        }
    }
}
