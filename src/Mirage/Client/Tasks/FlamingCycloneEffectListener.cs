/*
 * Plays the flaming cyclone sequence for a result that combines push and damage data. A wind
 * effect is placed on the acting player's base line in the target's column. While it plays, each
 * push is simulated step by step over a working list of empty tiles. The simulation records where
 * every moved or damaged object ends up. The code then starts push animations and schedules hit
 * effects and damage popups timed by push distance. onFinished is called after the longest push
 * plus the fixed delays.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{ 
    public class FlamingCycloneEffectListener : GenericEffectListener
    {

        [SerializeField]
        private float effectToPushTime = 1f;

        [SerializeField]
        private float pushDuration = 1f;
   
        [SerializeField]
        private float pushToDamageTime = 1f;

        [SerializeField]
        private float damageToPopupTime = 1f;

        [SerializeField]
        private float popupToFinishTime = 1f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var pushEffectData = gameResult[AbilityEffectType.Push];
            var damageEffectData = gameResult[AbilityEffectType.Damage];
            var targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

            //Get Wind effect Position
            var playerType = gameResult.Player.GetPlayerType();
            var basePosition = abilityEffectsService.Reference.GetPlayerBasePosition(playerType);
            // The wind point takes x from the target and z from the player's base, with y left at
            // 0. It then moves one unit toward the target so the cyclone starts just in front of
            // the base line.
            Vector3 windPosition = new Vector3();
            windPosition.x = targetPosition.x;
            windPosition.z = basePosition.z;
            var windDirection = targetPosition - windPosition;
            windPosition += windDirection.normalized;
            var poolEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.FlamingCyclone, windPosition);
            poolEffect.transform.LookAt(targetPosition);
            // The cyclone plays for the sum of the four remaining delays, 4 seconds with the
            // defaults.
            var effectRoutine = Routine.Start(poolEffect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0f, effectToPushTime + pushToDamageTime + damageToPopupTime + popupToFinishTime));
            yield return new WaitForSeconds(effectToPushTime);


            // Only objects that actually move or take damage are entered; the empty tile list
            // tracks where a later push may still go.
            Dictionary<Tile, Tile> originTilesToTargetTiles = new Dictionary<Tile, Tile>();
            // The list is built from all tiles as they stand when the result is shown, so every
            // push is simulated against the board before any object has moved.
            var emptyTiles = ClientModel<Tile>.GetAll().Where(t => t.TileObject == null).ToList();

            for (int i = 0; i < pushEffectData.AffectedTiles.Count; i++)
            {
                var originTile = pushEffectData.AffectedTiles[i];
                var playerDirection = gameResult.Player.Direction;
                var result = originTile;
                Tile temporaryResult = originTile;
                // Each step moves one tile along the player's direction while the next tile is
                // still in the empty list, and the tile left behind joins that list. For example,
                // with direction (0,1), free tiles at (0,1) and (0,2), and (0,3) occupied, an
                // object at (0,0) ends on (0,2).
                do
                {
                    var coordinates = result.Coordinates + playerDirection;
                    temporaryResult = emptyTiles.FirstOrDefault(t => t.Coordinates == coordinates);
                    if (temporaryResult == null)
                    {
                        break;
                    }
                    else
                    {
                        emptyTiles.Add(result);
                        emptyTiles.Remove(temporaryResult);
                        result = temporaryResult;
                    }

                } while (temporaryResult != null);
                if (result != originTile || damageEffectData.AffectedTiles.Contains(originTile))
                {
                    originTilesToTargetTiles[originTile] = result;
                }
                int index = damageEffectData.AffectedTiles.IndexOf(originTile);
                // Damage at least equal to the object's Strength puts its final tile back into the
                // empty list, so objects processed later can be pushed into it.
                if (index > -1 && damageEffectData.GetAmount(index) >= originTile.TileObject.Strength)
                {
                    emptyTiles.Add(result);
                }
            }

            int maxDistance = 0;

            Dictionary<Vector3, EffectIcon> iconsPerPosition = new Dictionary<Vector3, EffectIcon>();

            var routineList = new List<Routine>();
            foreach (var originTile in originTilesToTargetTiles.Keys)
            {
                var targetTile = originTilesToTargetTiles[originTile];
                // Distance counts only the difference in the y coordinate.
                var distance = Math.Abs(targetTile.Coordinates.y - originTile.Coordinates.y);
                maxDistance = maxDistance >= distance ? maxDistance : distance;
                var tileObject = originTile.TileObject;
                if (targetTile != originTile)
                {
                    routineList.Add(PushEffect(originTile, targetTile, VisualEffectsPoolDataItem.PushGraphics, pushDuration* distance, pushDuration* distance));
                }
                int index = damageEffectData.AffectedTiles.IndexOf(originTile);
                if (index > -1)
                {
                    Vector3 tileObjectPosition = new Vector3();
                    if (tileObject is Unit)
                    {
                        tileObjectPosition = visualsManager.Reference.GetUnitVisuals(tileObject as Unit).WorldPosition;
                    }
                    if (tileObject is Hero)
                    {
                        tileObjectPosition = visualsManager.Reference.GetHeroVisuals(tileObject as Hero).WorldPosition;
                    }

                    // The hit is timed for the pushed object's arrival: pushToDamageTime plus one
                    // pushDuration for each step after the first. For example, a three-step push
                    // with the defaults gives 1 + 1 × 2 = 3 seconds. Damaged objects that did not
                    // move use pushToDamageTime alone.
                    var finalTime = pushToDamageTime + pushDuration * Math.Max(distance - 1, 0);
                    SpawnEffectAtPosition(tileObjectPosition, VisualEffectsPoolDataItem.PushDamageHit, 0.1f, finalTime);

                    EffectIcon previousIcon;
                    // When two damaged objects share a position, the earlier popup's text is
                    // hidden at the later popup's time, so only the newest amount stays visible
                    // there.
                    iconsPerPosition.TryGetValue(tileObjectPosition, out previousIcon);
                    var icon = ShowIconPopup(EffectIconPoolDataItem.Damage, tileObjectPosition, damageEffectData.GetAmount(index), finalTime);
                    if(previousIcon != null)
                    {
                        Routine.WaitForSeconds(finalTime, previousIcon.HideTextMesh);
                    }
                    iconsPerPosition[tileObjectPosition] = icon;
                }
            }
            // This covers the longest push. For example, when the farthest object moved three
            // tiles, the defaults give 1 + 1 × 2 = 3 seconds.
            yield return new WaitForSeconds(pushToDamageTime + pushDuration * (maxDistance-1));
    
            yield return new WaitForSeconds(damageToPopupTime);
            yield return new WaitForSeconds(popupToFinishTime);
            onFinished();
        }
    }
}
