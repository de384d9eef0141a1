/*
 * A game result that creates a new Unit from its serialized fields and resolves its tile from an
 * id. Each interface property returns the same unit or tile.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Cards;

namespace Pelsara.Mirage.Client.Results
{
	[GameResultTypeForSerializedType("UnitSpawnedResult")]
	public class UnitSpawned : GameResult, ITileObjectResult, IUnitResult, ITileResult
	{
		private Unit unit;
		private Tile tile;
        
        public UnitSpawned(string unitId, string templateId, int level, string playerId, string tileId, int strength = -1)
        {
            this.tile           = ClientModel<Tile>.FromId(tileId);
            // The owner is resolved from playerId, the fifth argument is always null, and the
            // status effect is always None.
            this.unit           = new Unit(unitId, templateId, level, ClientModel<Player>.FromId(playerId), null, strength, Pelsara.Mirage.Configs.StatusEffect.None);
		}

        public Unit Unit { get { return unit;   } }
        public TileObject TileObject { get { return unit;   } }
        public Tile Tile { get { return tile; } }
	}
}
