/*
 * Plays a building ability's heal visuals. It first triggers the building animation on the source
 * tile, then after a configured delay puts a heal effect on every affected tile, then after a
 * second delay shows a heal popup on each. The finished callback fires only after the popups are
 * started, so the caller waits through the whole sequence. With no affected tiles the callback is
 * called at once and nothing is shown.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class KnightBuildingAbilityEffectListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        [SerializeField]
        float animationToEffectTime = 0.8f;
        [SerializeField]
        float effectToPopupTime = 0.3f;

        public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // An empty result skips the routine entirely, but onFinished must still be called here
            // or completion would never be signalled.
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowAbility(gameResult, onFinished));
        }

        IEnumerator ShowAbility(Results.GenericAbilityEffectResult gameResult, Action onFinished)
        {
            TriggerBuildingAbilityAnimation(gameResult.SourceTile);

            yield return new WaitForSeconds(animationToEffectTime);

            yield return ShowAffected(gameResult);

            onFinished();
        }

        IEnumerator ShowAffected(Results.GenericAbilityEffectResult gameResult)
        {
            // Positions are cached in the first pass so the popup pass reuses them instead of
            // looking up tile visuals again.
            var positions = new Vector3[gameResult.AffectedTiles.Length];

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                positions[i] = this.visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                SpawnEffectAtPosition(positions[i], VisualEffectsPoolDataItem.HealEffectAffected);
            }

            yield return new WaitForSeconds(effectToPopupTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                ShowIconPopup(EffectIconPoolDataItem.Heal, positions[i], gameResult.AffectedTileDataAmount);
            }
        }
    }
}
