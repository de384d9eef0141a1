/*
 * Builds a client-side ability result from serialized data. ParseAbilityEffectData resolves the
 * source, player and tile ids into client models and turns each incoming GenericAbilityEffectData
 * into a private AbilityEffectData entry. Callers step through the entries with AbilityIterator.
 * SourceTiles, AffectedTiles, AffectedTileData, GenericAmount and GenericValue all read the entry
 * at that index, and once the index reaches the entry count they return an empty array, 0 or null.
 * The two indexers reach an entry directly by position or by effect type. AbilityEffectType is the
 * name of the first GenericEffectListener in the source card's visuals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.CardVisualization;
using UnityEngine;

namespace Pelsara.Mirage.Client.Results
{
	/// <summary>
	/// The attribute pairs this class with the serialized type name "AbilityActivatedResult".
	/// </summary>
	[GameResultTypeForSerializedType("AbilityActivatedResult")]
	public class GenericAbilityEffectResult : GameResult, IAbilityEffectResult
	{
        /// <summary>
        /// Stays empty unless the source resolves to a Card or TileObject whose visuals list at
        /// least one listener.
        /// </summary>
        private string abilityEffectType = string.Empty;

	    private ClientModel source;
	    /// <summary>
	    /// The setter does no range check. Values at or past the entry count make the per-entry
	    /// properties return their empty defaults.
	    /// </summary>
	    private int abilityIterator = 0;
		private AbilityTriggerType abilityTriggerType;
		private Player player;
		private List<AbilityEffectData> abilityEffectData;

        /// <summary>
        /// All parsing happens here. The array must not be null, because its Length is read
        /// directly.
        /// </summary>
        public GenericAbilityEffectResult(string sourceId, int triggerType, string playerId, GenericAbilityEffectData[] abilityEffectData)
        {
            this.ParseAbilityEffectData(sourceId, triggerType, playerId, abilityEffectData);
        }

        public ClientModel Source { get { return this.source; } }

	    public int AbilityIterator
	    {
		    get { return this.abilityIterator; }
		    set { this.abilityIterator = value; }
	    }

        public string AbilityEffectType { get { return  this.abilityEffectType; } }

	    public AbilityTriggerType AbilityTriggerType { get { return this.abilityTriggerType; } }

        public Player Player { get { return this.player; } }

        /// <summary>
        /// Returns null instead of throwing when IsIndexInRange rejects the index.
        /// </summary>
        public IAbilityEffectData this[int index] { get { return this.abilityEffectData.IsIndexInRange(index) ? this.abilityEffectData[index] : null; } }

        /// <summary>
        /// Returns only the first entry with a matching type, or null if none matches.
        /// </summary>
        public IAbilityEffectData this[AbilityEffectType type] { get { return this.abilityEffectData.FirstOrDefault(d => d.EffectType == type); } }

        public Tile SourceTile { get { return this.SourceTiles.Length> 0 ? this.SourceTiles[0] : null; } }

        /// <summary>
        /// ToArray builds a new array on every call, so callers may change the result without
        /// touching the stored list.
        /// </summary>
        public Tile[] SourceTiles { get { return this.abilityIterator >= this.abilityEffectData.Count ? new Tile[0] : this.abilityEffectData[this.abilityIterator].sourceTiles.ToArray(); } }

        public Tile AffectedTile { get { return this.AffectedTiles.Length > 0 ? this.AffectedTiles[0] : null; } }

        public Tile[] AffectedTiles { get { return this.abilityIterator >= this.abilityEffectData.Count ? new Tile[0] : this.abilityEffectData[this.abilityIterator].affectedTiles.ToArray(); } }

        /// <summary>
        /// Gives the first affected tile's amount, or 0 when the current entry has no affected
        /// tiles.
        /// </summary>
        public int AffectedTileDataAmount { get { return this.AffectedTileData.Length > 0 ? this.AffectedTileData[0] : 0; } }

        /// <summary>
        /// Amounts follow the order of AffectedTiles and are looked up per tile in the dictionary.
        /// If one tile id came in twice with amounts 2 then 5, the tile appears twice and both
        /// positions report 5, because the dictionary keeps the last amount.
        /// </summary>
        public int[] AffectedTileData
        {
            get
            {
                if (this.abilityIterator >= this.abilityEffectData.Count)
                {
                    return new int[0];
                }

                var returnValue = new int[this.AffectedTiles.Length];
                for (int i = 0; i < returnValue.Length; i++)
                {
                    returnValue[i] = this.abilityEffectData[this.abilityIterator].amountPerEffectedTile[this.abilityEffectData[this.abilityIterator].AffectedTiles[i]];
                }

                return returnValue;
            }
        }

        public int GenericAmount { get { return this.abilityIterator >= this.abilityEffectData.Count ? 0 : this.abilityEffectData[this.abilityIterator].GenericAmount; } }

        public string GenericValue { get { return this.abilityIterator >= this.abilityEffectData.Count ? null : this.abilityEffectData[this.abilityIterator].GenericValue; } }

        /// <summary>
        /// Source and player are resolved first. Each later entry is filled in the same order as
        /// the incoming array, so AbilityIterator positions match the serialized order.
        /// </summary>
        private void ParseAbilityEffectData(string sourceId, int triggerType, string playerId, GenericAbilityEffectData[] abilityEffectData)
        {
            this.source = ClientModel.FromId(sourceId);
            this.player = ClientModel<Player>.FromId(playerId);

            CardVisualsDataItem cardVisualsDataItem = null;
            // A Card supplies its own visuals and a TileObject supplies its card template's. Any
            // other source leaves the visuals null, and the effect type name stays empty.
            if (this.source is Card)
            {
                cardVisualsDataItem = (this.source as Card).Visuals;
            }
            else if(this.source is TileObject)
            {
                cardVisualsDataItem = (this.source as TileObject).CardTemplate.Visuals;
            }

            if(cardVisualsDataItem != null)
            {
                GenericEffectListener abilityEffecListener = cardVisualsDataItem.AbilityEffectTypes.FirstOrDefault();
                if(abilityEffecListener != null)
                {
                    this.abilityEffectType = abilityEffecListener.name;
                }
            }

            // The integer is cast without validation, so an unknown number still produces an enum
            // value.
            this.abilityTriggerType = (AbilityTriggerType)triggerType;
            this.abilityEffectData = new List<AbilityEffectData>();
            for (int i = 0; i < abilityEffectData.Length; i++)
            {
                var effectData = new AbilityEffectData();
                // The entry is added before its fields are filled. This works because the list
                // holds a reference to the same object.
                this.abilityEffectData.Add(effectData);

                // EnumExtensions converts the serialized string into the enum value.
                effectData.EffectType = EnumExtensions<AbilityEffectType>.GetValue(abilityEffectData[i].effectType);
                // sourceTileIds must not be null, since LINQ Select throws on a null source.
                effectData.sourceTiles = abilityEffectData[i].sourceTileIds.Select(ClientModel<Tile>.FromId).ToList();
                effectData.GenericAmount = abilityEffectData[i].genericAmount;
                effectData.GenericValue = abilityEffectData[i].genericValue;
                // An entry without affected tile data keeps empty lists but still occupies an
                // iterator position.
                if(abilityEffectData[i].affectedTileData == null)
                {
                    continue;
                }
                for (int j = 0; j < abilityEffectData[i].affectedTileData.Length; j++)
                {
                    GenericAbilityEffectData.TileEffectData tileEffectData = abilityEffectData[i].affectedTileData[j];
                    var affectedTile = ClientModel<Tile>.FromId(tileEffectData.tileId);
                    effectData.affectedTiles.Add(affectedTile);
                    // The indexer assignment overwrites, so a duplicate tile keeps only its last
                    // amount.
                    effectData.amountPerEffectedTile[affectedTile] = tileEffectData.amount;
                }
            }
        }

        /// <summary>
        /// Per-entry storage. The tile list and the amount dictionary are filled together during
        /// parsing.
        /// </summary>
        class AbilityEffectData : IAbilityEffectData
        {
	        public List<Tile> sourceTiles = new List<Tile>();
	        public List<Tile> affectedTiles = new List<Tile>();
            public Dictionary<Tile, int> amountPerEffectedTile = new Dictionary<Tile, int>();

            public AbilityEffectType EffectType { get; set; }

            public List<Tile> SourceTiles { get { return this.sourceTiles; } }

            public Tile FirstSourceTile { get { return this.sourceTiles.FirstOrDefault(); } }

            public List<Tile> AffectedTiles { get { return this.affectedTiles; } }

            public Tile FirstAffectedTile { get { return this.affectedTiles.FirstOrDefault(); } }

            /// <summary>
            /// TryGetValue leaves 0 on a miss, so tiles that were never affected report 0.
            /// </summary>
            public int GetAmount(Tile tile)
            {
                int returnValue = 0;
                this.amountPerEffectedTile.TryGetValue(tile, out returnValue);

                return returnValue;
            }

            /// <summary>
            /// An out-of-range index yields 0 instead of an exception.
            /// </summary>
            public int GetAmount(int index) { return !this.affectedTiles.IsIndexInRange(index) ? 0 : this.GetAmount(this.affectedTiles[index]); }

            public int GenericAmount { get; set; }

            public string GenericValue { get; set; }
        }
    }

    /// <summary>
    /// Adds no members. It only closes EnumExtensions over AbilityEffectType.
    /// </summary>
    public class AbilityEffectTypeExtensions : EnumExtensions<AbilityEffectType>
    {
    }
}
