/*
 * A building on the board, created from a card template looked up by its template id. It exposes
 * the template's name, visuals, rarity and kingdom, plus the ability and mana cost for its own
 * level, through the card visualization interfaces. It keeps lastTile in step with BuildingSpawned
 * results addressed to this instance.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Client.Board
{
    public class Building : TileObject<Building>, IVisualizableAsBuildingCard, ICardName, ICardKingdom
    {
        private int level;
        private BuildingCardTemplate cardTemplate;

        public Building(string id, string templateId, int level, Player controller, Tile tile, int strength = -1, StatusEffect statusEffect = StatusEffect.None) : base(id, templateId, tile)
        {
            // The template is fetched at level 1, and level-dependent values are read from it
            // later using the stored level. The as cast yields null if the template is not a
            // BuildingCardTemplate.
            cardTemplate = Service<ICardConfigManager>.Instance.GetCardTemplate(templateId, 1) as BuildingCardTemplate;

            var gameResultQueue = gameService.Reference.GameResultQueue;
            // IsTileObjectMe filters results, so only this building's spawn results move lastTile.
            gameResultQueue.AddResultListener<BuildingSpawned>(OnBuildingSpawned, IsTileObjectMe);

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
                return TileObjectType.Building;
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

        /// <summary>
        /// Ability and ManaCost are looked up on the template on each read, passing the stored
        /// level.
        /// </summary>
        public Ability Ability
        {
            get
            {
                return cardTemplate.GetAbility(level);
            }
        }

        public int ManaCost
        {
            get
            {
                return cardTemplate.GetManaCost(level);
            }
        }

        private void OnBuildingSpawned(BuildingSpawned gameResult)
        {
            lastTile = gameResult.Tile;
        }
    }
}
