/*
 * Shows an icicle burst at the affected tile and, shortly after signalling completion, a destroy
 * effect at the same spot. OnResultActivated starts the routine with no check for empty results.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class IcicleBurstEffectListener : GenericEffectListener
    {
        [SerializeField] private float effectToFinishTime = 1f;
        [SerializeField] private float finishToDestroyTime = 0.1f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.IcicleBurst, 0f, 0f, 3f);
            yield return new WaitForSeconds(effectToFinishTime);

            // onFinished runs before the destroy effect, so the caller can move on while the last
            // wait (0.1 seconds by default) and the destroy spawn still play out.
            onFinished();
            yield return new WaitForSeconds(finishToDestroyTime);
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.GenericDestroyEffect, 0.1f);
        }
    }
}
