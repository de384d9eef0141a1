/*
 * Converts message data objects into client model objects: match states, game results, play
 * options, card templates, shop products, store prices and reward updates. The methods are static
 * and share only service references, two player colours and a rarity table. The match parsers
 * build players first, then tiles, then pieces, since pieces look up their controller and tile by
 * id; the reward parser compares incoming quest progress with the quest service's current quests
 * by position.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    using Pelsara.Framework.Core.ServiceLocator;
    using Pelsara.Framework.Enums;
    using Pelsara.Mirage.Configs;
    using Pelsara.Mirage.Configs.Cards;
    using Pelsara.Mirage.Configs.Decks;
    using Pelsara.Mirage.Configs.Units;
    using Pelsara.Mirage.Client;
    using Pelsara.Mirage.Client.Board;
    using Pelsara.Mirage.Client.Cards;
    using Pelsara.Mirage.IAP;
    using Pelsara.Mirage.Multiplayer.Socket.MessageData;
    using Pelsara.Mirage.Quest;
    using Pelsara.Mirage.UI.CardVisualization;
    using global::Obbetro;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public static class MessageDataUtility
    {
        // Services
        static ServiceReference<UserDataService> userDataService = new ServiceReference<UserDataService>();
        static ServiceReference<ICardCollectionManager> cardCollectionManager = new ServiceReference<ICardCollectionManager>();
        /// <summary>
        /// Read at call time through Reference; ParseMatchStateData asks it for each board piece's
        /// template at level 1.
        /// </summary>
        static ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>();
        /// <summary>
        /// ParseRewardsData reads its current QuestData list to line quest progress values up by
        /// position.
        /// </summary>
        static ServiceReference<QuestService> questService = new ServiceReference<QuestService>();

        // Temp Colors
        private static Color localColor = new Color(0.2235294f, 0.4627451f, 0.8039216f, 1f);
        /// <summary>
        /// Both match parsers give localColor to the player whose uid equals the local user's id
        /// and remoteColor to every other player.
        /// </summary>
        private static Color remoteColor = new Color(0.7686275f, 0.227451f, 0.2f, 1f);

        /// <summary>
        /// Builds a MatchState from a list-based snapshot: players with their hands, a board whose
        /// tiles arrive as a flat list, and pieces placed onto those tiles.
        /// </summary>
        public static MatchState ParseMatchStateData(MatchStateData matchStateData)
        {
            string localPlayerUid = userDataService.Reference.UserData.UserID;
            Player activePlayer = null;
            Player startingPlayer = null;
            List<Player> players = new List<Player>();

            for (int i = 0; i < matchStateData.players.Count; ++i)
            {
                PlayerData pData = matchStateData.players[i];
                Player player = new Player(pData.uid, pData.displayName, (int)pData.currentMana, (int)pData.maxMana, (int)pData.rank, (int)pData.trophies, pData.uid == localPlayerUid ? localColor : remoteColor);
                players.Add(player);
                // If several players carry the flag the last one wins; if none does, activePlayer
                // (and likewise startingPlayer) stays null.
                activePlayer = pData.isActive ? player : activePlayer;
                startingPlayer = pData.isStarting ? player : startingPlayer;

                for (int j = 0; j < pData.cards.Count; j++)
                {
                    CardData cData = pData.cards[j];
                    Card card;
                    // A card already known under this id is reused as is; only unknown ids create
                    // a new instance owned by this player at the sent level.
                    if (Card.TryGetFromId(cData.id, out card) == false)
                    {
                        card = Card.CreateInstance(cData.id, cData.tId, pData.uid, cData.lvl);
                    }
                    player.Hand.Add(card);
                }
            }

            // Create the board objects
            GameBoard board = new GameBoard(matchStateData.board.width, matchStateData.board.height, matchStateData.boardConfigId);

            // Tiles come as one flat list in row-major order: index i maps to x = i % Width and y
            // = i / Width, so with Width 5, index 7 becomes (2, 1).
            for (int i = 0; i < matchStateData.board.tiles.Count; ++i)
            {
                string tileId = matchStateData.board.tiles[i];
                Tile tile = new Tile(tileId, new IntVector2(i % board.Width, i / board.Width));
                board.AddTile(tile);
            }

            // Create the grid object with the description passed
            for (int i = 0; i < matchStateData.board.pieces.Count; ++i)
            {
                // Pieces are handled only after all players and tiles exist, since each one finds
                // its controller with Player.FromId and its tile with Tile.FromId.
                PieceData pData = matchStateData.board.pieces[i];
                // The template is looked up at level 1 only to learn the card type; a null result
                // means the piece is built as a Base.
                CardTemplate template = cardConfigManager.Reference.GetCardTemplate(pData.tId, 1);
                TileObject tileObject;

                if (template == null)
                {
                    tileObject = new Base(pData.id, pData.str, Player.FromId(pData.cId));
                }
                else
                {
                    // The values EnumExtensions reads from sts are OR-ed together as flags
                    // starting from None; if it yields none, the status stays None.
                    StatusEffect status = StatusEffect.None; 
                    var values = EnumExtensions<StatusEffect>.GetValues(pData.sts);
                    for (int j = 0; j < values.Count; j++)
                    {
                        status |= values[j];
                    }  

                    // Unit, Hero and Building get their own class; any other card type, such as
                    // Spell, falls back to Unit.
                    switch (template.CardType)
                    {
                        case CardType.Unit:
                            {
                                tileObject = new Unit(pData.id, pData.tId, pData.lvl, Player.FromId(pData.cId), Tile.FromId(pData.pId), pData.str, status);
                                break;
                            }
                        case CardType.Hero:
                            {
                                tileObject = new Hero(pData.id, pData.tId, pData.lvl, Player.FromId(pData.cId), Tile.FromId(pData.pId), pData.str, status);
                                break;
                            }
                        case CardType.Building:
                            {
                                tileObject = new Building(pData.id, pData.tId, pData.lvl, Player.FromId(pData.cId), Tile.FromId(pData.pId), pData.str, status);
                                break;
                            }
                        default:
                            {
                                tileObject = new Unit(pData.id, pData.tId, pData.lvl, Player.FromId(pData.cId), Tile.FromId(pData.pId), pData.str, status);
                                break;
                            }
                    }
                }

                // Every piece, Base or card-backed, is placed on the tile whose id is pId.
                Tile.FromId(pData.pId).PlaceTileObject(tileObject);
            }

            // The id is lower-cased before lookup, so mixed-case ids resolve the same as their
            // lower-case form.
            var boardLayout = EnumExtensions<BoardLayout>.GetValue(matchStateData.boardConfigId.ToLower());

            return new MatchState(
                matchStateData.matchId,
                boardLayout,
                board,
                players,
                startingPlayer,
                activePlayer
            );
        }

        /// <summary>
        /// Builds a MatchState from the older two-player format, where players arrive as bottom and
        /// top fields and each tile carries its own coordinates and optional object.
        /// </summary>
        public static MatchState ParseOldMatchStateData(OldMatchStateData matchStateData)
        {
            string localPlayerUid = userDataService.Reference.UserData.UserID;

            // Create the players
            List<Player> players = new List<Player>();
            // The bottom player is always added first, at index 0, and the top player second.
            players.Add(new Player(matchStateData.bottomPlayer.uid, matchStateData.bottomPlayer.displayName, matchStateData.bottomPlayer.currentMana, matchStateData.bottomPlayer.maxMana, matchStateData.bottomPlayer.rank, matchStateData.bottomPlayer.trophies, matchStateData.bottomPlayer.uid == localPlayerUid ? localColor : remoteColor));
            players.Add(new Player(matchStateData.topPlayer.uid, matchStateData.topPlayer.displayName, matchStateData.topPlayer.currentMana, matchStateData.topPlayer.maxMana, matchStateData.topPlayer.rank, matchStateData.topPlayer.trophies, matchStateData.topPlayer.uid == localPlayerUid ? localColor : remoteColor));
            // Any active id that does not match the bottom player, including a missing one, makes
            // the top player active.
            Player activePlayer = players[0].Id == matchStateData.activePlayerUserid ? players[0] : players[1];
            // This format carries no separate starting player, so the active player is used for
            // both.
            Player startingPlayer = activePlayer;

            // Create the board objects
            GameBoard board = new GameBoard(matchStateData.board.width, matchStateData.board.height, matchStateData.boardConfigId);
            for (int i = 0; i < matchStateData.board.tiles.Count; ++i)
            {
                // Coordinates come from each tile's x and y instead of being derived from list
                // position.
                Tile tile = new Tile(matchStateData.board.tiles[i].tileId, new IntVector2(matchStateData.board.tiles[i].x, matchStateData.board.tiles[i].y));

                if (matchStateData.board.tiles[i].tileObject != null)
                {
                    TileObject tileObject = null;
                    // An object already known under this id is reused; otherwise a new Base is
                    // made from the sent id, strength and controller.
                    if(TileObject.TryGetFromId(matchStateData.board.tiles[i].tileObject.tileObjectId, out tileObject) == false)
                    {
                        string tileObjectId = matchStateData.board.tiles[i].tileObject.tileObjectId;
                        Player controller = Player.FromId(matchStateData.board.tiles[i].tileObject.controllerId);
                        int strength = matchStateData.board.tiles[i].tileObject.strength;

                        tileObject = new Base(tileObjectId, strength, controller);
                    }

                    // Here the object is placed before the tile is added to the board, whereas the
                    // list-based parser places pieces after all tiles are added.
                    tile.PlaceTileObject(tileObject);
                }

                board.AddTile(tile);
            }

            var boardLayout = EnumExtensions<BoardLayout>.GetValue(matchStateData.boardConfigId.ToLower());

            return new MatchState(
                matchStateData.matchId,
                boardLayout,
                board,
                players,
                startingPlayer,
                activePlayer
            );
        }

		/// <summary>
		/// Returns one entry per top-level result; nested lists become CompositeGameResult entries
		/// rather than being flattened.
		/// </summary>
		public static List<GameResult> ParseGameResultData(GameResultListData gameResultData)
		{
			return CreateGameResults(gameResultData);
		}

		private static List<GameResult> CreateGameResults(GameResultListData gameResultListData)
		{
			var gameResults = new List<GameResult>();
			for(int i = 0; i < gameResultListData.gameResults.Count; ++i)
			{
				gameResults.Add(CreateGameResult(gameResultListData.gameResults[i]));
			}
			return gameResults;
		}

		/// <summary>
		/// Recurses through nested GameResultListData: each list is wrapped in a
		/// CompositeGameResult of its parsed children, and every other result builds itself through
		/// CreateInstance.
		/// </summary>
		private static GameResult CreateGameResult(GameResultData gameResultData)
		{
			if (gameResultData is GameResultListData)
			{
				return new CompositeGameResult(CreateGameResults(gameResultData as GameResultListData));
			}
			else
			{
				return gameResultData.CreateInstance();
			}
		}

        /// <summary>
        /// A null input returns null rather than an empty Options object, so callers must handle
        /// null.
        /// </summary>
        public static Client.Options ParseOptionsData(OptionsData optionsData)
        {
            if(optionsData == null)
            {
                return null;
            }

            List<PlayOptions> newPlayOptions = new List<PlayOptions>();
            for(int i = 0; i < optionsData.playOptions.Count; ++i)
            {
                string cardId = optionsData.playOptions[i].cardId;
                // A play option with null tiles gets an empty tile list; otherwise only each
                // tile's tileId is kept, in order.
                List<string> viableTiles = optionsData.playOptions[i].tiles == null ? new List<string>()
                    : optionsData.playOptions[i].tiles.Select(t => t.tileId).ToList();

                newPlayOptions.Add(new PlayOptions(cardId, viableTiles));
            }
            // Recycle options are handed over unchanged from the message.
            var newOptions = new Client.Options(newPlayOptions, optionsData.recycleOptions);
            return newOptions;
        }
        
        /// <summary>
        /// Builds a client CardTemplate from raw card data: resolves visuals, maps subtypes, rarity
        /// and kingdom, and builds exactly five CardLevel entries before choosing the template
        /// class by card type. Any cardType other than Unit, Hero, Spell or Building returns null.
        /// </summary>
        public static CardTemplate ParseCardTemplateData(CardTemplateData cardTemplateData)
        {
            // Visual data is looked up first by cardId, then by "token-" plus the first subtype,
            // so a card missing from the visuals with subtype S resolves to the item named
            // token-S.
            var abilityVisualData = Enum<CardVisualsDataItem>.GetEnumItemByName(cardTemplateData.cardId);
            if (abilityVisualData == null && cardTemplateData.subTypes != null && !cardTemplateData.subTypes.IsEmpty())
                abilityVisualData = Enum<CardVisualsDataItem>.GetEnumItemByName("token-" + cardTemplateData.subTypes[0]);

            if (abilityVisualData == null)
            {
                // With no match by either name, heroes and any type other than Building fall back
                // to NoHeroCardData, and buildings to NoBuildingCardData.
                switch ((CardType)cardTemplateData.cardType)
                {
                    case CardType.Hero:
                        abilityVisualData = CardVisualsDataItem.NoHeroCardData;
                        break;
                    case CardType.Building: 
                        abilityVisualData = CardVisualsDataItem.NoBuildingCardData;
                        break;
                    default:
                        abilityVisualData = CardVisualsDataItem.NoHeroCardData;
                        break;
                }
                
            }

            bool collectible = cardTemplateData.collectible;
            string cardId = cardTemplateData.cardId;
            string name = cardTemplateData.name;
            int manaCost = cardTemplateData.manaCost;
            int movement = cardTemplateData.movement;
            // Subtype strings become UnitType values; only Unit and Hero templates below receive
            // them.
            var subTypes = EnumExtensions<UnitType>.GetValues(cardTemplateData.subTypes);
            // The rarity string must be one of the four exact lowercase keys in rarityMap;
            // anything else makes the indexer throw KeyNotFoundException, and null throws
            // ArgumentNullException.
            Rarity rarity = rarityMap[cardTemplateData.cardRarity];
            Kingdom kingdom = (Kingdom)cardTemplateData.kingdom;

            List<CardLevel> levels = new List<CardLevel>();
            // Exactly five levels are built, j = 1 to 5, and list order matches the level number.
            for (int j = 1; j <= 5; j++)
            {
                // Reads the public fields level1 to level5 by name through reflection; if one is
                // renamed, GetField returns null and this line throws, and a null level entry
                // throws at levelData.ability below.
                CardLevelData levelData = (CardLevelData)typeof(CardTemplateData).GetField("level" + j).GetValue(cardTemplateData);
                // Each level gets its own Ability built from the card id, the level number, the
                // trigger type of the resolved visuals and the level's ability string parsed as
                // JSON.
                Ability ability = new Ability(cardId, j, abilityVisualData.AbilityTriggerType, JSONObject.Create(levelData.ability));

                CardLevel cardLevel = null;
                // Units, heroes and buildings use the level's strength, spells use its
                // manaCostModifier; any other card type adds a null level.
                switch ((CardType)cardTemplateData.cardType)
                {
                    case CardType.Unit:
                        cardLevel = new UnitLevel(ability, levelData.strength);
                        break;
                    case CardType.Hero:
                        cardLevel = new HeroLevel(ability, levelData.strength);
                        break;
                    case CardType.Spell:
                        cardLevel = new SpellLevel(ability, levelData.manaCostModifier);
                        break;
                    case CardType.Building:
                        cardLevel = new BuildingLevel(ability, levelData.strength);
                        break;
                }

                levels.Add(cardLevel);
            }

            CardTemplate template = null;
            // Only unit and hero templates take subtypes and movement; spell and building
            // templates are built without them.
            switch((CardType)cardTemplateData.cardType)
            {
                case CardType.Unit:
                    template = new UnitCardTemplate(cardId, collectible, name, rarity, kingdom, subTypes, manaCost, movement, levels, abilityVisualData);
                    break;
                case CardType.Hero:
                    template = new HeroCardTemplate(cardId, collectible, name, rarity, kingdom, subTypes, manaCost, movement, levels, abilityVisualData);
                    break;
                case CardType.Spell:
                    template = new SpellCardTemplate(cardId, collectible, name, rarity, kingdom, manaCost, levels, abilityVisualData);
                    break;
                case CardType.Building:
                    template = new BuildingCardTemplate(cardId, collectible, name, rarity, kingdom, manaCost, levels, abilityVisualData);
                    break;
            }

            return template;
        }

        /// <summary>
        /// Splits the user's product data into daily offers, limited-time products and consumed
        /// product ids. Returns false with three empty arrays when message is null; otherwise
        /// offers, limited and consumed must all be non-null.
        /// </summary>
        public static bool ParseShopProducts(UserProductData message, out DailyOffer[] userProducts, out IProduct[] updatedTimedProducts, out string[] purchasedConsumableIds)
        {
            if (message == null)
            {
                purchasedConsumableIds = new string[0];
                updatedTimedProducts = new IProduct[0];
                userProducts = new DailyOffer[0];
                return false;
            }

            // The offer array keeps the message's slot positions: each offer is built with its
            // index i, and null entries or unknown offer types leave that slot null.
            userProducts = new DailyOffer[message.offers.Length];
            for (int i = 0; i < message.offers.Length; i++)
            {
                if (message.offers[i] == null)
                {
                    userProducts[i] = null;
                    continue;
                }
                switch (message.offers[i].type)
                {
                    case DailyOfferType.Card:
                        userProducts[i] = new CardOffer(i, message.offers[i].cardId, message.offers[i].cost, message.offers[i].resource, message.offers[i].maxReached);
                        break;
                    case DailyOfferType.Wildcard:
                        userProducts[i] = new WildcardOffer(i, message.offers[i].cardId, message.offers[i].cost, message.offers[i].resource, message.offers[i].maxReached);
                        break;
                }
            }

            // Limited products are written in the dictionary's enumeration order; the key becomes
            // the product id, and a transaction type other than shop or store leaves a null entry.
            updatedTimedProducts = new IProduct[message.limited.Count];
            int counter = 0;
            foreach (var updatedProduct in message.limited.Keys)
            {
                ProductConfigData configData = message.limited[updatedProduct];
                IProduct limitedOffer = null;
                switch (configData.type)
                {
                    case TransactionType.ShopTransaction:
                        limitedOffer = new ShopProduct(updatedProduct, configData, null);
                        break;
                    case TransactionType.StoreTransaction:
                        limitedOffer = new StoreProduct(updatedProduct, configData, null);
                        break;
                }
                updatedTimedProducts[counter++] = limitedOffer;
            }

            // Consumed ids are copied into a new array, so later changes to message.consumed do
            // not affect the result.
            purchasedConsumableIds = new string[message.consumed.Length];
            for (int i = 0; i < message.consumed.Length; i++)
            {
                purchasedConsumableIds[i] = message.consumed[i];
            }
            return true;
        }

        public static bool ParseStorePrices(Dictionary<string, ProductData> message, out Dictionary<string, ProductData> prices)
        {
            if (message == null)
            {
                prices = new Dictionary<string, ProductData>();
                return false;
            }

            // The message dictionary itself is returned, not a copy, so changes through prices
            // also change message.
            prices = message;
            return true;
        }

        /// <summary>
        /// Builds a UserDataUpdate from optional reward parts; each missing part becomes null
        /// (trophies, level) or an empty collection (resources, cards, chests, quests).
        /// </summary>
        public static UserDataUpdate ParseRewardsData(TrophyRewardData trophyRewardData = null, int rankReward = 0, bool wonRankedMatch = false, bool hasBonusStar = false, bool hasFirstWin = false, int[] levelData = null, Dictionary<string, RewardData> resourceRewardData = null, Dictionary<string, RewardData> cardRewardData = null, ChestRewardData chestRewardData = null, int[] questRewardData = null)
        {
            // Trophies
            DataUpdate trophies = null;
            if (trophyRewardData != null)
            {
                // The received slot holds the change since the previous total, with 0 spent:
                // previous 120 and current 150 give 30, and a loss gives a negative value.
                trophies = new DataUpdate(trophyRewardData.current, trophyRewardData.current - trophyRewardData.previous, 0, false);
            }

            // Level
            UserLevelData level = null;
            if (levelData != null)
            {
                level = new UserLevelData(levelData);
            }

            // Resources
            Dictionary<string, DataUpdate> resourceRewards = new Dictionary<string, DataUpdate>();
            if (resourceRewardData != null)
            {
                foreach (string r in resourceRewardData.Keys)
                {
                    // Each resource entry, and each card entry below, is copied field by field
                    // into a DataUpdate under the same key.
                    resourceRewards[r] = new DataUpdate(resourceRewardData[r].current, resourceRewardData[r].received, resourceRewardData[r].spent, resourceRewardData[r].hasAdUpgrade);
                }
            }

            // Cards
            Dictionary<string, DataUpdate> cardRewards = new Dictionary<string, DataUpdate>();
            if (cardRewardData != null)
            {
                foreach (string id in cardRewardData.Keys)
                {
                    cardRewards[id] = new DataUpdate(cardRewardData[id].current, cardRewardData[id].received, cardRewardData[id].spent, cardRewardData[id].hasAdUpgrade);
                }
            }

            // Chests
            List<ChestData> chestData = new List<ChestData>();
            if (chestRewardData != null)
            {
                // visualIds, contents and hasAdUpgrades are parallel arrays read by the same
                // index, so contents and any non-null hasAdUpgrades need at least as many entries
                // as visualIds; a null hasAdUpgrades means no chest has an ad upgrade.
                for (int i = 0; i < chestRewardData.visualIds.Length; i++)
                {
                    chestData.Add(new ChestData(chestRewardData.visualIds[i], chestRewardData.contents[i], chestRewardData.hasAdUpgrades != null ? chestRewardData.hasAdUpgrades[i] : false));
                }
            }

            // Quests
            List<QuestUpdate> quests = new List<QuestUpdate>();
            if (questRewardData != null)
            {
                // questRewardData is matched to the quest service's quests by position, so it
                // needs at least as many entries as that list; each value is treated as the
                // quest's new progress.
                List<QuestData> actualQuests = questService.Reference.QuestData.ToList();
                for (int i = 0; i < actualQuests.Count; i++)
                {
                    if (actualQuests[i] == null)
                    {
                        // A null quest still adds a null entry, keeping the result aligned with
                        // the quest slots.
                        quests.Add(null);
                        continue;
                    }
                    int oldProgress = actualQuests[i].Progress;
                    // Gain counts only up to the target: with target 10, old progress 7 and new
                    // value 12, the gain is min(10, 12) - min(10, 7) = 3.
                    int progressGained = Mathf.Min(actualQuests[i].Target, questRewardData[i]) - Mathf.Min(actualQuests[i].Target, oldProgress);
                    // A quest already at or past its target before this update reports no gain,
                    // whatever the new value.
                    if (actualQuests[i].Progress >= actualQuests[i].Target)
                    {
                        progressGained = 0;
                    }
                    quests.Add(new QuestUpdate(actualQuests[i], oldProgress, progressGained));
                }
            }

            // Create the update
            UserDataUpdate userDataUpdate = new UserDataUpdate(trophies, rankReward, wonRankedMatch, hasBonusStar, hasFirstWin, level, resourceRewards, cardRewards, chestData, quests);

            return userDataUpdate;
        }

        /// <summary>
        /// Keys are matched with the default case-sensitive string comparer, so "Common" is not
        /// found.
        /// </summary>
        private static Dictionary<string, Rarity> rarityMap = new Dictionary<string, Rarity>()
        {
            { "common", Rarity.Common},
            { "rare", Rarity.Rare},
            { "epic", Rarity.Epic},
            { "legendary", Rarity.Legendary }
        };
    }
}
