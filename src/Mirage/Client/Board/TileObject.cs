/*
 * Abstract base for anything that sits on a board tile, holding its controller, template,
 * strength, status flags and last tile. Subclasses write these fields, and other code reads them
 * through the read-only properties.
 */
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using UnityEngine;

namespace Pelsara.Mirage.Client.Board
{
    public abstract class TileObject : ClientModel<TileObject>, ITriggerable
    {
        protected Player controller;
        protected CardTemplate cardTemplate;
        protected int strength;
        protected StatusEffect statusEffect;
        protected Tile lastTile;

        public TileObject(string id) : base(id)
        {
        }

        public Player Controller => controller;
        public CardTemplate CardTemplate => cardTemplate;
        public int Strength => strength;
        /// <summary>
        /// Zero or negative strength counts as dead.
        /// </summary>
        public bool IsAlive => strength > 0;
        public StatusEffect StatusEffect => statusEffect;
        public Tile LastTile => lastTile;
        public abstract TileObjectType Type { get; }

        public bool HasStatusEffect(StatusEffect statusEffect)
        {
            // True only when every bit of the argument is set; with only Frozen set, asking
            // Frozen|Poisoned gives false, and asking None always gives true.
            return (this.statusEffect & statusEffect) == statusEffect;
        }
    }
}
