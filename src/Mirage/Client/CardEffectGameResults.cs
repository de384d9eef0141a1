/*
 * Two client-side game results that each resolve ids from a serialized result into live model
 * objects: a discarded card is looked up by its card id, and a spawned building is built from its
 * template data and paired with the tile looked up by tile id. Each class carries an attribute
 * naming the serialized result type it stands for.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using UnityEngine;

namespace Pelsara.Mirage.Client
{
    namespace Results
    {
        #region CardResults
        [GameResultTypeForSerializedType("CardDiscardedResult")]
        public class CardDiscarded : GameResult, ICardResult, IPlayerResult
        {
            Card card;
            public Card Card { get { return card; } }
            /// <summary>
            /// Owner and Player both come from the looked-up card's owner, so both are only as
            /// valid as the card id lookup.
            /// </summary>
            public Player Owner { get { return card.Owner; } }
            public Player Player { get { return card.Owner; } }

            public CardDiscarded(string playerId, string cardId)
            {
                card = ClientModel<Card>.FromId(cardId);
            }
        }

        #endregion

        #region Building

        [GameResultTypeForSerializedType("BuildingSpawnedResult")]
        public class BuildingSpawned : GameResult, ITileObjectResult, IBuildingResult, ITileResult
        {
            Building building;
            Tile tile;

            public Building Building { get { return building; } }
            public TileObject TileObject { get { return building; } }
            public Tile Tile { get { return tile; } }

            public BuildingSpawned(string buildingId, string templateId, int level, string playerId, string tileId, int strength = -1)
            {
                // The tile is taken from the existing model, while the building is a new object
                // built here from the serialized values.
                tile = ClientModel<Tile>.FromId(tileId);
                // The strength argument is passed through as given, so it is -1 when the caller
                // omits it.
                building = new Building(buildingId, templateId, level, ClientModel<Player>.FromId(playerId), null, strength, StatusEffect.None);
            }
        }

        #endregion
    }
}
