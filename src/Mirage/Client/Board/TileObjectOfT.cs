/*
 * Generic middle layer that ties a tile object to the game result queue and gives typed registry
 * lookups for T. The constructor resolves the template at level 1 when an id is given and records
 * the starting tile. It then registers handlers, each filtered by IsTileObjectMe, so only results
 * naming this instance change its strength, last tile, controller or status flags. The static
 * lookups filter the shared ClientModel registry by type.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.Client.Board
{
    public abstract class TileObject<T> : TileObject where T : ClientModel
    {
        protected ServiceLocator.ServiceReference<IGameService> gameService;

        public TileObject(string id, string templateId, Tile tile) : base(id)
        {
            // A null or empty templateId leaves cardTemplate null.
            if (!string.IsNullOrEmpty(templateId))
                cardTemplate = ServiceLocator.Service<ICardConfigManager>.Instance.GetCardTemplate(templateId, 1);

            lastTile = tile;

            // setup result listeners
            GameResultQueue queue = gameService.Reference.GameResultQueue;
            queue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsTileObjectMe);
            queue.AddResultListener<TileObjectPushed>(OnTileObjectPushed, IsTileObjectMe);
            queue.AddResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsTileObjectMe);
            queue.AddResultListener<TileObjectConverted>(OnTileObjectConverted, IsTileObjectMe);
            queue.AddResultListener<TileObjectFroze>(OnTileObjectFroze, IsTileObjectMe);
            queue.AddResultListener<TileObjectDefroze>(OnTileObjectDefroze, IsTileObjectMe);
            queue.AddResultListener<TileObjectPoisoned>(OnTileObjectPoisoned, IsTileObjectMe);
        }

        public static List<T> GetAll()
        {
            return ClientModel.GetAll().OfType<T>().ToList();
        }

        public new static T FromId(string id)
        {
            return ClientModel.FromId(id) as T;
        }

        public static bool TryGetFromId(string id, out T result)
        {
            bool success = ClientModel.TryGetFromId(id, out var outResult);
            // As in ClientModel, the returned flag reflects the untyped lookup, so result may be
            // null while the method returns true.
            result = outResult as T;

            return success;
        }

        private void OnStrengthChanged(TileObjectStrengthChanged gameResult)
        {
            // Negative strengths clamp to zero; a result of -3 stores 0, so IsAlive becomes false.
            strength = Mathf.Max(0, gameResult.Strength);
        }

        private void OnTileObjectPushed(TileObjectPushed gameResult)
        {
            lastTile = gameResult.Tile;
        }

        private void OnTileObjectAdvanced(TileObjectAdvanced gameResult)
        {
            // Only lastTile changes here; the tiles move the occupant reference in their own
            // advance handlers.
            lastTile = gameResult.Tile;
        }

        private void OnTileObjectConverted(TileObjectConverted gameResult)
        {
            controller = gameResult.NewController;
        }

        private void OnTileObjectFroze(TileObjectFroze gameResult)
        {
            // OR sets Frozen and keeps any other flags, such as Poisoned.
            statusEffect |= StatusEffect.Frozen;
        }

        private void OnTileObjectDefroze(TileObjectDefroze gameResult)
        {
            // AND with the complement clears only Frozen; Poisoned stays, and no handler here ever
            // clears it.
            statusEffect &= ~StatusEffect.Frozen;
        }

        private void OnTileObjectPoisoned(TileObjectPoisoned gameResult)
        {
            statusEffect |= StatusEffect.Poisoned;
        }

        protected bool IsTileObjectMe(ITileObjectResult gameResult)
        {
            return gameResult.TileObject == this;
        }
    }
}
