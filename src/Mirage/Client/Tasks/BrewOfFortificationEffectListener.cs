/*
 * Plays a fortification brew result: a main effect at a fixed position, then one pass over the
 * whole game board that marks each building on a tile whose object belongs to the acting player
 * and chains it to nearby affected tiles, then heal popups and the callback. Each building starts
 * its own ShowLink coroutine, and these coroutines share the linkedTiles list, which ShowEffect
 * replaces at the start of each run. Buildings are visited in board order with a delay between
 * them, so an affected tile near several buildings is chained only from the first one reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    //
    // VISUAL:
    // - main effect spawns at the effect position
    // - effect for each building of the player
    // - buildings spawn chains to the nearby affected tiles
    // - heal effect for every linked tile
    // - heal popups for each tile
    // - finish
    //

    public class BrewOfFortificationEffectListener : GenericEffectListener
    {
        /// <summary>
        /// World position of the main effect, set in the inspector rather than taken from the
        /// result.
        /// </summary>
        [SerializeField]
        Vector3 effectPosition;
        [SerializeField]
        float
            delayBetweenBuildings = 0.5f,
            buildingEffectTime,
            chainsDuration = 0.5f,
            chainsToHeal = 0.3f,
            mainEffectTime,
            healToPopupTime,
            finishTime;

        /// <summary>
        /// Shared by all ShowLink coroutines of one run so that no affected tile is chained twice.
        /// </summary>
        List<Tile> linkedTiles = new List<Tile>();


        public BrewOfFortificationEffectListener()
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
            SpawnEffectAtPosition(
                effectPosition,
                VisualEffectsPoolDataItem.BrewOfFortification,
                0.1f,
                0,
                mainEffectTime);

            yield return new WaitForSeconds(mainEffectTime);

            GameBoard board = gameService.Reference.GameBoard;
            linkedTiles = new List<Tile>();
            int effectCount = 0;

            for (int i = 0; i < board.Count; ++i)
            {
                Tile tile = gameService.Reference.GameBoard[i];
                // Tiles with no tile object are skipped before its Controller is read.
                if (tile.TileObject == null) continue;

                // Ownership is judged by player type alone, comparing the result's player with the
                // controller of the tile object.
                bool playerTileObject = gameResult.Player.GetPlayerType() == tile.TileObject.Controller.GetPlayerType();

                if (!playerTileObject) continue;

                // Only owned tiles that also hold a building get an effect and a ShowLink; other
                // owned tiles are passed over.
                if (tile.Building != null)
                {
                    SpawnEffectAtTile(
                        tile,
                        VisualEffectsPoolDataItem.BrewOfFortAffected,
                        0.1f,
                        0 * effectCount,
                        buildingEffectTime
                        );

                    effectCount++;
                    // Started without waiting on it; ShowEffect goes on after
                    // delayBetweenBuildings while the links play, and onFinished does not wait for
                    // these coroutines.
                    Routine.Start(ShowLink(tile, gameResult));
                    yield return new WaitForSeconds(delayBetweenBuildings);
                }
            }

            yield return new WaitForSeconds(healToPopupTime);

            for(int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 popupPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                ShowIconPopup(EffectIconPoolDataItem.Heal, popupPosition, gameResult.AffectedTileData[i]);
            }

            yield return new WaitForSeconds(finishTime);

            onFinished();
        }


        IEnumerator ShowLink(Tile buildingTile, GenericAbilityEffectResult gameResult)
        {
            IntVector2 buildingCoordinates = buildingTile.Coordinates;
            Vector3 buildingPosition = visualsManager.Reference.GetTileVisuals(buildingTile).transform.position;
            Vector3[] linkedTilePosition = new Vector3[gameResult.AffectedTiles.Length];

            for (int i = 0; i < linkedTilePosition.Length; i++)
            {
                IntVector2 tileCoordinates = gameResult.AffectedTiles[i].Coordinates;
                // A tile is linked only when both grid offsets are below 2, that is the building's
                // own tile or one of its eight neighbours: with the building at (3,3), tile (4,2)
                // is linked while (5,3) is not.
                if (Math.Abs(tileCoordinates.x - buildingCoordinates.x) >= 2 ||
                    Math.Abs(tileCoordinates.y - buildingCoordinates.y) >= 2) continue;

                // Skips tiles already claimed by the ShowLink of an earlier building.
                if (linkedTiles.Contains(gameResult.AffectedTiles[i])) continue;

                linkedTiles.Add(gameResult.AffectedTiles[i]);

                linkedTilePosition[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                SpawnChains(
                    buildingPosition,
                    linkedTilePosition[i],
                    VisualEffectsPoolDataItem.ConstructBuildingChain,
                    0.2f,
                    0.2f,
                    0,
                    chainsDuration);
            }

            yield return new WaitForSeconds(chainsToHeal);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // This uses world distance, apart from the grid rule above: only positions within
                // 1.5 units of the building get a heal effect.
                if ((linkedTilePosition[i] - buildingPosition).magnitude > 1.5f)
                    continue;
                SpawnEffectAtPosition(
                    linkedTilePosition[i],
                    VisualEffectsPoolDataItem.HealEffectAffected,
                    duration : 1.0f);
            }
        }
    }
}
