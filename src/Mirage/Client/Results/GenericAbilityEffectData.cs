/*
 * Holds one ability effect's data as serialized fields: effect type, source tile ids, per-tile
 * amounts, and a generic amount and value.
 */
namespace Pelsara.Mirage.Client.Results
{
    public class GenericAbilityEffectData
    {
	    public string effectType;
	    public string[] sourceTileIds;
        public TileEffectData[] affectedTileData;
	    public int genericAmount;
	    public string genericValue;

        public class TileEffectData
        {
	        public string tileId;
            public int amount;
	    }
    }
}
