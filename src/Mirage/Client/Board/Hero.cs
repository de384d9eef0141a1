/*
 * A hero on the board, created from a hero card template looked up by its template id. It can be
 * shown both as a unit card and as a building card. It exposes the template's name, visuals,
 * rarity, kingdom and unit types, plus the mana cost, movement and ability for its own level. It
 * keeps lastTile in step with HeroSpawned results addressed to this instance.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;
using System.Collections.Generic;

namespace Pelsara.Mirage.Client.Board
{
    public class Hero : TileObject<Hero>, IVisualizableAsUnitCard, IVisualizableAsBuildingCard, ICardName, ICardKingdom
    {
        private int level;
        private HeroCardTemplate cardTemplate;

        public Hero(string id, string templateId, int level, Player controller, Tile tile, int strength = -1, StatusEffect statusEffect = StatusEffect.None) : base(id, templateId, tile)
        {
            // The template is fetched at level 1, and level-dependent values are read from it
            // later using the stored level. The as cast yields null if the template is not a
            // HeroCardTemplate.
            cardTemplate = Service<ICardConfigManager>.Instance.GetCardTemplate(templateId, 1) as HeroCardTemplate;

            var gameResultQueue = gameService.Reference.GameResultQueue;
            // IsTileObjectMe filters results, so only this hero's spawn results move lastTile.
            gameResultQueue.AddResultListener<HeroSpawned>(OnHeroSpawned, IsTileObjectMe);

            this.level = level;
            this.controller = controller;
            // A negative strength, including the default -1, means the template's strength for
            // this level is used. A value of 0 or more is kept as given.
            this.strength = strength >= 0 ? strength : cardTemplate.GetStrength(level);
            this.statusEffect = statusEffect;
            lastTile = tile;
        }

        public override TileObjectType Type
        {
            get
            {
                return TileObjectType.Hero;
            }
        }

        public string CardName
        {
            get
            {
                return cardTemplate.CardName;
            }
        }

        public int Level
        {
            get
            {
                return level;
            }
        }

        public string CardId
        {
            get
            {
                return cardTemplate.Id;
            }
        }

        public string LocalizationKey
        {
            get
            {
                return cardTemplate.LocalizationKey;
            }
        }

        public CardVisualsDataItem Visuals
        {
            get
            {
                return cardTemplate.Visuals;
            }
        }

        public CardType CardType
        {
            get
            {
                return cardTemplate.CardType;
            }
        }

        public Rarity Rarity
        {
            get
            {
                return cardTemplate.Rarity;
            }
        }

        public Kingdom Kingdom
        {
            get
            {
                return cardTemplate.Kingdom;
            }
        }

        public int ManaCost
        {
            get
            {
                return cardTemplate.GetManaCost(level);
            }
        }

        /// <summary>
        /// Like mana cost and ability, movement is looked up on the template for the stored level
        /// on each read.
        /// </summary>
        public int Movement
        {
            get
            {
                return cardTemplate.GetMovement(level);
            }
        }

        public List<UnitType> UnitTypes
        {
            get
            {
                return cardTemplate.UnitTypes;
            }
        }

        public Ability Ability
        {
            get
            {
                return cardTemplate.GetAbility(level);
            }
        }

        private void OnHeroSpawned(HeroSpawned gameResult)
        {
            lastTile = gameResult.Tile;
        }
    }
}
