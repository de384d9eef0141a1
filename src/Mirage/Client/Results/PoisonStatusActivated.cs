/*
 * Carries a poison-status result: the constructor resolves the tile object from its id once and
 * keeps the amount, and the Unit and Hero views cast that object, so each is null when the object
 * is not of that type.
 */
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("PoisonStatusActivatedResult")]
    public class PoisonStatusActivated : GameResult, ITileObjectResult, IUnitResult, IHeroResult
    {
        TileObject tileObject;
        int amount;

        public PoisonStatusActivated(string tileObjectId, int amount)
        {
            this.tileObject = TileObject.FromId(tileObjectId);
            this.amount = amount;
        }

        public TileObject TileObject => this.tileObject;
        public Unit Unit => this.tileObject as Unit;
        public Hero Hero => this.tileObject as Hero;
        public int Amount => this.amount;
    }
}
