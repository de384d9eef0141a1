/*
 * A unit on the board, built with a level, controller, optional starting strength and status
 * flags. Card-facing properties are read from its UnitCardTemplate at the stored level on every
 * access, so they follow the template's per-level values. The unit also listens for UnitSpawned
 * results about itself to move its last tile to the spawn tile.
 */
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.Client.Results;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.Client.Board
{
    public class Unit : TileObject<Unit>, IVisualizableAsUnitCard, IVisualizableAsBuildingCard, IVisualizableAsCard, ICardName, ICardKingdom, ILocalizationKey
    {
        private int level;
        /// <summary>
        /// Declared with the same name as the base field, so it hides it; the base CardTemplate
        /// property still returns the base copy.
        /// </summary>
        private UnitCardTemplate cardTemplate;
        public Unit(string id, string templateId, int level, Player controller, Tile tile, int strength = -1, StatusEffect statusEffect = StatusEffect.None) : base(id, templateId, tile)
        {
            this.level = level;
            this.controller = controller;
            // The as cast yields null for a template that is not a UnitCardTemplate; a negative
            // strength argument then requires a unit template, because the next line reads
            // strength from it.
            this.cardTemplate = ServiceLocator.Service<ICardConfigManager>.Instance.GetCardTemplate(templateId, 1) as UnitCardTemplate;
            // Negative means use the template value: the default -1 at level 2 stores
            // GetStrength(2), while an explicit 0 is kept and leaves the unit dead.
            strength = strength >= 0 ? strength : cardTemplate.GetStrength(level);
            this.strength = strength;
            this.statusEffect = statusEffect;
            
            lastTile = tile;

            // setup result listeners
            GameResultQueue queue = gameService.Reference.GameResultQueue;
            // IsTileObjectMe restricts this to spawn results for this unit, whose tile becomes
            // lastTile.
            queue.AddResultListener<UnitSpawned>(OnUnitSpawned, IsTileObjectMe);

        }

        public override TileObjectType Type => TileObjectType.Unit;

        //region IVisualizableAsCard
        public string CardName => cardTemplate.CardName;
        public int Level => level;
        public string CardId => cardTemplate.Id;
        public string LocalizationKey => cardTemplate.LocalizationKey;
        public CardVisualsDataItem Visuals => cardTemplate.Visuals;
        public CardType CardType => cardTemplate.CardType;
        public Rarity Rarity => cardTemplate.Rarity;
        public Kingdom Kingdom => cardTemplate.Kingdom;
        //endregion

        //region IVisualizableAsUnitCard
        public int ManaCost => cardTemplate.GetManaCost(level);
        public int Movement => cardTemplate.GetMovement(level);
        public List<UnitType> UnitTypes => cardTemplate.UnitTypes;
        public Ability Ability => cardTemplate.GetAbility(level);
        //endregion

        private void OnUnitSpawned(UnitSpawned gameResult)
        {
            lastTile = gameResult.Tile;
        }
    }
}
