/*
 * Plays a building's bolt attack on a player's base. Results with no affected tiles or no source
 * tile finish immediately. Otherwise the building is aimed at the base position found from the
 * affected tile, its animation is triggered, and after animationToBoltTime a bolt is fired and
 * awaited. The aim is then reset, an impact effect spawns on the base, and after effectToPopupTime
 * a popup shows AffectedTileDataAmount as damage before onFinished is called.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class UndeadBuildingAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float startHeightOffset;

        [SerializeField]
        private float animationToBoltTime = 0.8f;

        [SerializeField]
        private float effectToPopupTime = 0.5f;

        [SerializeField]
        private float boltDuration = 0.5f;

        [SerializeField]
        private float boltHeight = 0.5f;

        public override bool ShowTrigger => true;
        

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0 || gameResult.SourceTile == null)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            // The target is always the base position found from the affected tile, never the tile
            // itself.
            var basePosition = GetPlayerPositionFromTile(gameResult.AffectedTile);

            RotateBuildingAimingPart(gameResult.SourceTile, basePosition);
            TriggerBuildingAbilityAnimation(gameResult.SourceTile);

            yield return new WaitForSeconds(animationToBoltTime);
            // Yielded, so the impact effect and popup wait for the bolt routine to finish; its
            // launch height, duration and arc height all come from serialized fields.
            yield return FireBolt(
                startPosition,
                basePosition,
                VisualEffectsPoolDataItem.UndeadBuildingBolt,
                startVerticalOffset: startHeightOffset,
                duration: boltDuration,
                height: boltHeight
            );

            ResetBuildingAimingPart(gameResult.SourceTile);
            SpawnEffectAtPosition(basePosition, VisualEffectsPoolDataItem.UndeadBuildingBaseEffect, 0.1f, 0f, 0.1f);

            yield return new WaitForSeconds(effectToPopupTime);
            ShowIconPopup(
                EffectIconPoolDataItem.Damage, 
                basePosition,
                gameResult.AffectedTileDataAmount
            );

            onFinished();
        }
    }
}
