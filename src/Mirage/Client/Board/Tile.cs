/*
 * Models one board tile that holds at most one tile object, kept in step with the game result
 * queue. The constructor subscribes to spawn results filtered to this tile, and to destroy and
 * advance results filtered to the current occupant. Spawns set the occupant, destroys clear it,
 * and an advance clears it and hands the object to the tile named in the result. PlaceTileObject
 * and RemoveTileObject let other tiles move occupants in the same way.
 */
using Pelsara.Mirage.Client.Results;
using UnityEngine;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.Client.Board
{
    public class Tile : ClientModel<Tile>
    {
        protected ServiceLocator.ServiceReference<IGameService> gameService;

        private IntVector2 coordinates;
        private TileObject tileObject;

        public Tile(string id, IntVector2 coordinates) : base(id)
        {
            this.coordinates = coordinates;

            GameResultQueue queue = gameService.Reference.GameResultQueue;
            // IsTileMe passes only results naming this tile, so spawns elsewhere never change this
            // occupant.
            queue.AddResultListener<UnitSpawned>(OnTileObjectSpawned, IsTileMe);
            queue.AddResultListener<HeroSpawned>(OnTileObjectSpawned, IsTileMe);
            queue.AddResultListener<BuildingSpawned>(OnTileObjectSpawned, IsTileMe);

            // The filter compares against the occupant at dispatch time, so these fire only while
            // the object is still here.
            queue.AddResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsTileObjectMine);
            queue.AddResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsTileObjectMine);
        }

        public IntVector2 Coordinates => coordinates;
        public TileObject TileObject => tileObject;
        /// <summary>
        /// Typed views use as, so each returns null when the tile is empty or holds another kind of
        /// object.
        /// </summary>
        public Unit Unit => tileObject as Unit;
        public Hero Hero => tileObject as Hero;
        public Building Building => tileObject as Building;
        public Base Base => tileObject as Base;

        private void OnTileObjectSpawned(ITileObjectResult gameResult)
        {
            tileObject = gameResult.TileObject;
        }

        private void OnTileObjectDestroyed(TileObjectDestroyed gameResult)
        {
            RemoveTileObject();
        }

        private void OnTileObjectAdvanced(TileObjectAdvanced gameResult)
        {
            // Clearing comes before placing, so an advance whose destination is this same tile
            // leaves the object here rather than emptying the tile.
            RemoveTileObject();
            gameResult.Tile.PlaceTileObject(gameResult.TileObject);
        }

        private bool IsTileObjectMine(ITileObjectResult gameResult)
        {
            return gameResult.TileObject == tileObject;
        }

        private bool IsTileMe(ITileResult gameResult)
        {
            return gameResult.Tile == this;
        }

        public void PlaceTileObject(TileObject tileObject)
        {
            this.tileObject = tileObject;
        }

        public void RemoveTileObject()
        {
            tileObject = null;
        }
    }
}
