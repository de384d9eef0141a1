/*
 * Plays a building's heal ability. It triggers the source building's animation, waits
 * animationToEffectTime, spawns a heal effect on every affected tile, waits effectToPopupTime,
 * then shows a heal popup per tile before calling onFinished. A result with no affected tiles
 * finishes at once.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class SatyrBuildingAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float animationToEffectTime = 1f;

        [SerializeField]
        private float effectToPopupTime = 0.3f;

        public override bool ShowTrigger => true;
        

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowAbility(gameResult, onFinished));
        }

        private IEnumerator ShowAbility(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            TriggerBuildingAbilityAnimation(gameResult.SourceTile);
            yield return new WaitForSeconds(animationToEffectTime);
            yield return ShowAffected(gameResult);

            onFinished();
        }

        private IEnumerator ShowAffected(GenericAbilityEffectResult gameResult)
        {
            // Positions are cached so each popup appears exactly where its effect spawned.
            // AffectedTileData must hold at least as many entries as AffectedTiles, since both are
            // read with the same index; for example, tile 2's popup shows AffectedTileData[2].
            var positions = new Vector3[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                positions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                SpawnEffectAtPosition(positions[i], VisualEffectsPoolDataItem.HealEffectAffected);
            }

            yield return new WaitForSeconds(effectToPopupTime);
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                ShowIconPopup(
                    EffectIconPoolDataItem.Heal,
                    positions[i],
                    gameResult.AffectedTileData[i]
                );
            }
        }
    }
}
