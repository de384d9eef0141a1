/*
 * Fires damage bolts from the start position to every affected tile and waits for all of them to
 * land. It then shows damage popups, shakes any building on a hit tile and spawns a damage effect
 * there before calling onFinished. Start and target positions and the bolts come from inherited
 * helpers. The targetPositions array is indexed in step with AffectedTiles and AffectedTileData
 * throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using UnityEngine;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericBoltDamageListener : GenericEffectListener
    {
        /// <summary>
        /// Bolt timing values passed to FireBolts, which decides how speed and minimum duration
        /// combine.
        /// </summary>
        [SerializeField] private float boltMinDuration = 0.5f;
        [SerializeField] private float boltSpeed = 1f;
        [SerializeField] private float boltHeight = 0.6f;
        [SerializeField] private float effectToPopupTime = 0.3f;
        /// <summary>
        /// Length of the attack animation played on a building standing on a hit tile.
        /// </summary>
        [SerializeField] private float buildingShakeDuration = 0.5f;
        [SerializeField] private float popUpToFinishTime = 0.2f;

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
            Routine[] boltRoutines = FireBolts(startPosition, targetPositions, VisualEffectsPoolDataItem.GenericDamageBolt, 0.5f, 0.1f, height: boltHeight, 
                minDuration: boltMinDuration, speed: boltSpeed);
            // Waits until every bolt routine has completed, so no popup appears before the last
            // bolt lands.
            yield return new WaitForRoutines(boltRoutines);

            //Delay
            yield return new WaitForSeconds(effectToPopupTime);

            //Show Pop-up
            for (int tileIndex = 0;tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                // AffectedTileData must have an entry for each affected tile, matched by index.
                int strengthChange = gameResult.AffectedTileData[tileIndex];
                ShowIconPopup(EffectIconPoolDataItem.Damage, targetPositions[tileIndex], strengthChange);
            }

            //Spawn effect
            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                // Only tiles holding a building get the shake, but every tile still gets the
                // damage effect below, all in the same frame as the popups.
                if (gameResult.AffectedTiles[tileIndex].Building != null)
                {
                    visualsManager.Reference.GetBuildingVisuals(gameResult.AffectedTiles[tileIndex].Building).BuildingObject.AttackForDuration(buildingShakeDuration);
                }

                //Spawn effect
                SpawnEffectAtPosition(targetPositions[tileIndex], VisualEffectsPoolDataItem.GenericDamageAffected, 0.1f);
            }

            //Delay
            yield return new WaitForSeconds(popUpToFinishTime);

            onFinished.Invoke();
        }
    }
}
