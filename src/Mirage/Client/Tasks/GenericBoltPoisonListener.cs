/*
 * Fires poison bolts at the affected tiles, then shows the poison hit, optional damage popups and
 * a status effect in timed stages before calling onFinished. When the source tile holds a
 * building, its ability animation plays first and the bolts start higher. Popups appear only if
 * the poison values sum above zero. Status effects are placed only on tiles whose strength stays
 * above the tile's value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using UnityEngine;
using Pelsara.Pooling;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericBoltPoisonListener : GenericEffectListener
    {
        [SerializeField] private float boltMinDuration = 0.5f;
        [SerializeField] private float boltSpeed = 1f;
        [SerializeField] private float boltHeight = 0.6f;
        /// <summary>
        /// Vertical start offset for the bolts, used only when the source tile has a building.
        /// </summary>
        [SerializeField] private float buildingBoltStartHeight = 1f;
        [SerializeField] private float buildingAnimationToEffect = 0.5f;
        [SerializeField] private float effectToPopupTime = 0.3f;
        [SerializeField] private float popupTimeToStatusEffectTime = 0.2f;
        [SerializeField] private float statusEffectToFinishTime = 0.2f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Vector3 startPosition = GetStartPosition(gameResult);
            Vector3[] targetPositions = GetTargetPositions(gameResult);

            // Stays 0 when there is no building on the source tile.
            float startVerticalOffset = 0f;

            //Trigger building animation
            if (gameResult.SourceTile.Building != null)
            {
                startVerticalOffset = buildingBoltStartHeight;

                TriggerBuildingAbilityAnimation(gameResult.SourceTile);
                // The bolts wait for this pause only in the building case, so the animation gets a
                // head start.
                yield return new WaitForSeconds(buildingAnimationToEffect);
            }
            
            //Bolt
            Routine[] boltRoutines = FireBolts(startPosition, targetPositions, VisualEffectsPoolDataItem.GenericPoisonBolt, startVerticalOffset, 0.1f, height: boltHeight,
                minDuration: boltMinDuration, speed: boltSpeed);

            yield return new WaitForRoutines(boltRoutines);

            //Poison
            int totalAmount = 0;
            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                SpawnEffectAtPosition(targetPositions[tileIndex], VisualEffectsPoolDataItem.GenericPoisonAffected, 0.1f);
                // The sum is used only to decide whether popups are needed.
                totalAmount += gameResult.AffectedTileData[tileIndex];
            }

            // For example, values 0, 0, 0 sum to 0, which skips both the effectToPopupTime wait
            // and all popups.
            if (totalAmount > 0)
            {
                //Delay
                yield return new WaitForSeconds(effectToPopupTime);

                //Show Pop-up
                for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
                {
                    // Once popups are shown, every affected tile gets one, including tiles whose
                    // own value is 0.
                    ShowIconPopup(EffectIconPoolDataItem.Damage, targetPositions[tileIndex], gameResult.AffectedTileData[tileIndex]);
                }
            }

            //Status Effect
            yield return new WaitForSeconds(popupTimeToStatusEffectTime);

            // Reached after the popupTimeToStatusEffectTime wait, which runs whether or not popups
            // were shown.
            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                int popup = gameResult.AffectedTileData[tileIndex];
                // For example, Strength 3 with value 3 gives 0, so that tile is skipped, while
                // Strength 5 with value 2 leaves 3 and gets the status effect.
                if (gameResult.AffectedTiles[tileIndex].TileObject.Strength - popup <= 0)
                {
                    continue;
                }

                SpawnStatusEffectAtTile(gameResult.AffectedTiles[tileIndex], VisualEffectsPoolDataItem.GenericPoisonStatusEffect, 0.1f);
            }

            yield return new WaitForSeconds(statusEffectToFinishTime);

            onFinished.Invoke();
        }
    }
}
