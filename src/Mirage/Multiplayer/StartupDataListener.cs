/*
 * Builds a ServerStartupData from the STARTUP_DATA socket message. When the server sends a config,
 * its hash and JSON are stored in PlayerPrefs; otherwise the stored JSON is read back into
 * message.config, so every later step reads config the same way. A fixed sequence of Parse helpers
 * then fills the result, each copying or converting one part of the config or user data. Card
 * templates are parsed first because the collection and deck steps look cards up in
 * startupData.CardTemplates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Network;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Rewards;
using Pelsara.Framework.External;


namespace Pelsara.Mirage.Multiplayer
{
	public class StartupDataListener : ServerMessageListener<MessageReceiveStartupData, ServerStartupData>
	{
		/// <summary>
		/// PlayerPrefs keys for the cached config; the hash is saved next to the JSON whenever a
		/// new config arrives.
		/// </summary>
		public const string CONFIG_HASH = "MIRAGE_CONFIG_HASH";
		public const string CONFIG_JSON = "MIRAGE_CONFIG_JSON";

		#region ServerMessageListener implementation

		protected override SocketReceiveMessageType socketMessageType {
			get {
				return SocketReceiveMessageType.STARTUP_DATA;
			}
		}

		protected override bool ParseMessage(MessageReceiveStartupData message, out ServerStartupData startupData)
		{
			startupData = new ServerStartupData ();

			startupData.ConfigHash = message.hash;
			
			// A null config is handled by loading the JSON saved from an earlier message into
			// message.config by ref, so the helpers below need no branch of their own.
			if(message.config != null)
			{
				Debug.Log("SERVER_STARTUP_DATA: New config sent, overwriting local config...");
				PlayerPrefs.SetString(CONFIG_HASH, message.hash);
				string json = JsonWrapper.ToJson(message.config);
				PlayerPrefs.SetString(CONFIG_JSON, json);
			}
			else
			{
				Debug.Log("SERVER_STARTUP_DATA: No new config sent, using local config...");
				string json = PlayerPrefs.GetString(CONFIG_JSON);
				JsonWrapper.FromJson(json, ref message.config);
			}

			// Order matters: ParseCardTemplates must run before ParseUserCollection and
			// ParseUserDecks, which search the list it sets.
			ParseCardTemplates (message, startupData);
			ParseGeneralConfig (message, startupData);
			ParseRanksConfig (message, startupData);
			ParseLevelConfig (message, startupData);
			ParseCampaignConfig(message, startupData);
			ParseQuestConfig (message, startupData);
			ParseUserCollection (message, startupData);
			ParseUserDecks (message, startupData);
			ParseUserResources (message, startupData);
			ParseUserProfileData (message, startupData);
			ParseUserCampaignProgress(message, startupData);
			ParseUserQuestProgress (message, startupData);
			ParseMaintenanceWindow (message, startupData);
			ParseShopConfig(message, startupData);
			ParseTimerConfig(message, startupData);
			ParseLocalizationConfig(message, startupData);

			startupData.ActiveMatchID = message.activeMatchId;

			return true;
		}

		/// <summary>
		/// Maps each rank number to its minimum trophy count and to a RewardCollection built from
		/// its rewards. A repeated rank overwrites the earlier entry, so the last one wins; an
		/// empty list yields two empty dictionaries.
		/// </summary>
		void ParseRanksConfig (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			Dictionary<int,int> ranksConfig = new Dictionary<int, int>();
			Dictionary<int,RewardCollection> rankRewards = new Dictionary<int, RewardCollection>();
			
			for(int i = 0, length = message.config.ranks.Count; i < length; ++i)
			{
				ranksConfig[message.config.ranks[i].rank] = message.config.ranks[i].minTrophy;
				rankRewards[message.config.ranks[i].rank] = new RewardCollection(message.config.ranks[i].rewards);
			}
			
			startupData.RankRewards = rankRewards;
			startupData.RanksConfig = ranksConfig;
		}
		
		/// <summary>
		/// A null levels array is replaced by an empty one, so startupData.Levels is never null;
		/// otherwise the message's array reference is used as is.
		/// </summary>
		void ParseLevelConfig (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			LevelConfigData[] levelData = new LevelConfigData[0];
			if (message.config.levels == null) 
			{
				startupData.Levels = levelData;	
				return;
			}
			
			levelData =	message.config.levels;
			
			startupData.Levels = levelData;
		}

		/// <summary>
		/// Templates are concatenated in a fixed order (units, heroes, spells, buildings) before
		/// conversion, so the resulting list keeps that order; each entry is converted by
		/// MessageDataUtility.ParseCardTemplateData.
		/// </summary>
		void ParseCardTemplates (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			List<CardTemplateData> templateData = new List<CardTemplateData>();
			templateData.AddRange (message.config.cards.units.Cast<CardTemplateData>());
			templateData.AddRange (message.config.cards.heroes.Cast<CardTemplateData>());
			templateData.AddRange (message.config.cards.spells.Cast<CardTemplateData>());
			templateData.AddRange (message.config.cards.buildings.Cast<CardTemplateData>());

			List<CardTemplate> templates = new List<CardTemplate> ();
			for (var i = 0; i < templateData.Count; i++)
			{
				templates.Add(MessageDataUtility.ParseCardTemplateData(templateData[i]));
			}
			
			startupData.CardTemplates = templates;
		}

		void ParseGeneralConfig (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			startupData.GeneralConfig = message.config.general;
			startupData.ServerVersion = message.version;
		}

		void ParseCampaignConfig (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			startupData.CampaignConfig = message.config.campaign;
		}

		void ParseQuestConfig (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			startupData.QuestConfig = message.config.quests;
		}

		/// <summary>
		/// The array must hold at least two entries, used as the window's first and second
		/// arguments; null or shorter leaves MaintenanceWindow unset, and extra entries are
		/// ignored.
		/// </summary>
		void ParseMaintenanceWindow (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			if (message.maintenance == null || message.maintenance.Length < 2) 
			{
				return;
			}
			startupData.MaintenanceWindow = new MaintenanceWindow(message.maintenance[0],message.maintenance[1]);
		}

		/// <summary>
		/// Builds one IProduct per shop id. Discounts are optional: TryGetValue leaves discountData
		/// null when the id has none. ShopTransaction gives a ShopProduct and StoreTransaction a
		/// StoreProduct; any other type stores a null entry under the id.
		/// </summary>
		void ParseShopConfig(MessageReceiveStartupData message, ServerStartupData startupData)
		{
			Dictionary<string, IProduct> shopConfig = new Dictionary<string, IProduct> ();
			foreach (string id in message.config.shop.Keys) 
			{
				ProductConfigData productData = message.config.shop [id];
				
				DiscountsConfigData discountData = null;
				
				message.config.discounts.TryGetValue (id, out discountData);

				IProduct product = null;
				
				switch (productData.type) {
				
				case TransactionType.ShopTransaction:

					product = new ShopProduct(id, productData, discountData);
					break;
				
				case TransactionType.StoreTransaction:
					
					product = new StoreProduct(id, productData, discountData);
					break;
				}
				
				shopConfig [id] = product;
			}
			startupData.ShopConfig = shopConfig;
		}

		/// <summary>
		/// Each owned card is matched to a template by id through a linear Find; cards with no
		/// matching template are dropped without notice. Matches are created at the owned level and
		/// then given the stored experience.
		/// </summary>
		void ParseUserCollection (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			List<CollectionCard> userCollection = new List<CollectionCard>();
				
			for(int i = 0; i < message.user.cards.Count; i += 1)
			{	
				CardTemplate template = startupData.CardTemplates.Find(t=>t.Id == message.user.cards[i].cardId);
				 
				if (template == null)
					continue;

				CollectionCard card = template.GetCollectionCard(message.user.cards[i].level);
				card.CurrentExperience = message.user.cards[i].exp;
				userCollection.Add(card);
			}
			startupData.UserCollection = userCollection;
		}

		void ParseUserDecks (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			List<DeckTemplate> userDecks = new List<DeckTemplate>();
			
			for(int i = 0; i < message.user.decks.Count; i++)
			{
				DeckTemplate deck = new DeckTemplate();
				deck.DeckId = message.user.decks[i].deckId;
				deck.Name = message.user.decks[i].name;
				deck.Kingdom = (Kingdom)message.user.decks[i].kingdom;
				
                // Card ids are kept only if some template has that id, so a deck can end with
                // fewer cards than the server listed; duplicate ids are kept.
                for(int j = 0; j < message.user.decks[i].cards.Count; j += 1)
				{
					if (startupData.CardTemplates.Find (t => t.Id == message.user.decks[i].cards [j]) == null)
						continue;

					deck.CardIds.Add(message.user.decks[i].cards[j]);
				}
				
				userDecks.Add(deck);
			}
			startupData.UserDecks = userDecks;
		}

        /// <summary>
        /// Creates one Resource for every Resource subclass found by reflection that carries
        /// ResourceTypeForSerializedTypeAttribute, not only for ids the server sent: a resource
        /// absent from message.user.resources gets amount 0.
        /// </summary>
        void ParseUserResources (MessageReceiveStartupData message, ServerStartupData startupData)
        {
            var resources = new List<Resource>();

            var resourceSubclasses = typeof (Resource).FindAllSubclasses ();
            for (int i = 0; i < resourceSubclasses.Count; i++)
            {
                var resourceSubclass = resourceSubclasses[i];
                ResourceTypeForSerializedTypeAttribute resourceAttrib = resourceSubclass.GetAttribute<ResourceTypeForSerializedTypeAttribute> ();
                if(resourceAttrib == null) continue;

                string resourceId = resourceAttrib.ResourceId;

                int amount;
                if (!message.user.resources.TryGetValue(resourceId, out amount)) 
                {
                    amount = 0;
                }

                // Each tagged subclass needs a public constructor taking the amount as an int;
                // Activator.CreateInstance throws otherwise.
                Resource resource = (Resource) Activator.CreateInstance (resourceSubclass, amount);

                // The id goes into a non-public instance field named id declared on the subclass's
                // direct base type, so each tagged type must derive immediately from the class
                // declaring that field.
                resourceSubclass.BaseType.GetField ("id", (System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)).SetValue (resource, resourceId);

                resources.Add(resource);
            }

            startupData.UserResources = resources;
        }

		/// <summary>
		/// Name, uid and level come from message.user.profile; trophies, stars, ranks and offers
		/// come from message.user itself.
		/// </summary>
		void ParseUserProfileData (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			startupData.UserProfileData = new UserProfileData(message.user.profile.name,
															  message.user.profile.uid,
				                                              message.user.profile.level,
			                                                  message.user.trophies,
			                                                  message.user.bonusStars,
			                                                  message.user.rank,
			                                                  message.user.highestRank,
			                                                  message.user.offers);
		}

		/// <summary>
		/// This and the following helpers copy values from the message without conversion or
		/// checks.
		/// </summary>
		void ParseUserCampaignProgress (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			startupData.UserCampaign = message.user.campaign;
		}

		void ParseUserQuestProgress (MessageReceiveStartupData message, ServerStartupData startupData)
		{
			startupData.UserQuests = message.user.quests;
		}

		void ParseTimerConfig(MessageReceiveStartupData message, ServerStartupData startupData)
		{
			startupData.TimerConfig = message.timers;
		}

		void ParseLocalizationConfig(MessageReceiveStartupData message, ServerStartupData startupData)
		{
			startupData.Localization = message.config.localization;
		}
		#endregion
	}
}
