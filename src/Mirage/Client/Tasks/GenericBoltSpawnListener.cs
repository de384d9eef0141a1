/*
 * Plays spawn bolts from one start point to each affected tile and waits for all of them to land.
 * It then places a spawn-shape effect on each target and calls onFinished after a short delay. The
 * start point is the owning player's base for on-play triggers or when there is no source tile,
 * and the source tile's position otherwise. Bolts here get a fixed duration rather than
 * speed-based timing.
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
    public class GenericBoltSpawnListener : GenericEffectListener
    {
        /// <summary>
        /// The same duration is passed to every bolt.
        /// </summary>
        [SerializeField] private float boltDuration = 0.5f;

        [SerializeField] private float effectToFinishTime = 0.1f;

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
            // Called before the start position is chosen, with the source tile as it is.
            TriggerBuildingAbilityAnimation(gameResult.SourceTile);
            Vector3 startPosition = Vector3.zero;

            // For example, an OnPlay result starts at the player's base even when a source tile is
            // set.
            if (gameResult.AbilityTriggerType == Configs.AbilityTriggers.AbilityTriggerType.OnPlay || gameResult.SourceTile == null)
            {
                startPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
            }
            else
            {
                startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            }
            // Both arrays are sized to AffectedTiles, so each bolt routine and target position
            // shares its tile's index.
            Routine[] boltRoutines = new Routine[gameResult.AffectedTiles.Length];
            Vector3[] targetPositions = new Vector3[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {

                targetPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                boltRoutines[i] = FireBolt(startPosition, targetPositions[i], VisualEffectsPoolDataItem.GenericSpawnBolt, 0.5f, 0.1f, duration: boltDuration);
            }

            // Completes only when every bolt routine finishes, and the shape effects then use the
            // recorded target positions.
            yield return new WaitForRoutines(boltRoutines);

            //Spawn effect
            for (int tileIndex = 0; tileIndex < gameResult.AffectedTiles.Length; tileIndex++)
            {
                SpawnEffectAtPosition(targetPositions[tileIndex], VisualEffectsPoolDataItem.GenericSpawnShape, 0.05f);
            }

            //Delay
            yield return new WaitForSeconds(effectToFinishTime);

            onFinished.Invoke();
        }
    }
}
