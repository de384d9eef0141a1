/*
 * Plays a call-for-aid result in three stages: an effect on the source tile, a spawn-shape effect
 * on each affected tile, then an affected effect on those same tiles, with a serialized delay
 * before each of the last two. Tile positions are looked up once in the second stage and reused in
 * the third. No popups are shown, and onFinished runs as soon as the last effects are spawned,
 * without a closing delay.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    //
    // VISUAL:
    // - spawn effect on the source tile
    // - spawn shape effects on the affected tiles
    // - heal effect on the affected tiles
    // - finish
    //

    public class CallForAidEffectListener : GenericEffectListener
    {
        [SerializeField]
        float
            effectToAreaTime = 0.5f,
            areaToSpawnTime = 0.5f;


        public CallForAidEffectListener()
        {
        }


        public override bool
            ShowTrigger
        {
            get { return true; }
        }


        public override void OnResultActivated(
            GenericAbilityEffectResult gameResult,
            Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }


        IEnumerator ShowEffect(
            GenericAbilityEffectResult gameResult,
            Action onFinished)
        {
            //Spawn the effect on the source tile
            Vector3 sourceTilePos = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;

            SpawnEffectAtPosition(
                sourceTilePos,
                VisualEffectsPoolDataItem.CallForAidSource,
                duration : 1.0f);

            yield return new WaitForSeconds(effectToAreaTime);

            // Filled in the next loop and read in the one after, so both loops must walk
            // AffectedTiles in the same order.
            Vector3[] spawnPositions = new Vector3[gameResult.AffectedTiles.Length];

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                spawnPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                SpawnEffectAtPosition(
                    spawnPositions[i],
                    VisualEffectsPoolDataItem.GenericSpawnShape,
                    0.05f,
                    duration : 1.0f);
            }

            yield return new WaitForSeconds(areaToSpawnTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
                SpawnEffectAtPosition(
                    spawnPositions[i],
                    VisualEffectsPoolDataItem.CallForAidAffected,
                    duration : 1.0f);

            onFinished();
        }
    }
}
