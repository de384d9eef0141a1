/*
 * Bundles a set of configuration tables (ranks, rank rewards, levels, general settings,
 * localization, card templates, campaign, quests, shop, timers) with one user's state (collection,
 * decks, resources, profile, campaign progress, active match, quests), plus a config hash and a
 * server version string. Every property is a plain get and set over its own private field, with no
 * checks, copying or change events, so callers share whatever collection instances they assign or
 * read.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Network;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.IAP;

namespace Pelsara.Mirage.Multiplayer {
    public class ServerStartupData {
        private string configHash;
        private MaintenanceWindow maintenanceWindow;
        private Dictionary<int, int> ranksConfig;
        private Dictionary<int, RewardCollection> rankRewards;
        /// <summary>
        /// Reference-typed fields such as this array and the collections below start as null until
        /// assigned, so readers must check before iterating.
        /// </summary>
        private LevelConfigData[] levels;
        private Dictionary<string, string> generalConfig;
        private Dictionary<string, LocalizationData> localization;
        private List<CardTemplate> cardTemplates;
        private CampaignConfigData campaignConfig;
        private Dictionary<string, QuestConfigData> questConfig;
        /// <summary>
        /// Values are held through the IProduct interface, so one dictionary can mix different
        /// product types.
        /// </summary>
        private Dictionary<string, IProduct> shopConfig;
        private TimerConfigData timerConfig;
        private List<CollectionCard> userCollection;
        private List<DeckTemplate> userDecks;
        private List<Resource> userResources;
        private UserProfileData userProfileData;
        private Dictionary<string, int> userCampaign;
        /// <summary>
        /// Null until set; the class gives no separate marker for having no active match.
        /// </summary>
        private string activeMatchId;
        /// <summary>
        /// A jagged array, so each inner array can have its own length or be null.
        /// </summary>
        private string[][] userQuests;
        private string serverVersion;

        /// <summary>
        /// Its block-bodied setter behaves the same as the expression-bodied setters below.
        /// </summary>
        public string ConfigHash { get => configHash; set { configHash = value; } }
        public MaintenanceWindow MaintenanceWindow { get => maintenanceWindow; set => maintenanceWindow = value; }        
        public Dictionary<int, int> RanksConfig { get => ranksConfig; set => ranksConfig = value; }
        public Dictionary<int, RewardCollection> RankRewards { get => rankRewards; set => rankRewards = value; }
        public LevelConfigData[] Levels { get => levels; set => levels = value; }
        public Dictionary<string, string> GeneralConfig { get => generalConfig; set => generalConfig = value; }
        public Dictionary<string, LocalizationData> Localization { get => localization; set => localization = value; }        
        public List<CardTemplate> CardTemplates { get => cardTemplates; set => cardTemplates = value; }
        public CampaignConfigData CampaignConfig { get => campaignConfig; set => campaignConfig = value; }
        public Dictionary<string, QuestConfigData> QuestConfig { get => questConfig; set => questConfig = value; }
        public Dictionary<string, IProduct> ShopConfig { get => shopConfig; set => shopConfig = value; }
        public TimerConfigData TimerConfig { get => timerConfig; set => timerConfig = value; }
        public List<CollectionCard> UserCollection { get => userCollection; set => userCollection = value; }
        public List<DeckTemplate> UserDecks { get => userDecks; set => userDecks = value; }
        public List<Resource> UserResources { get => userResources; set => userResources = value; }
        public UserProfileData UserProfileData { get => userProfileData; set => userProfileData = value; }
        public Dictionary<string, int> UserCampaign { get => userCampaign; set => userCampaign = value; }
        public string ActiveMatchID { get => activeMatchId; set => activeMatchId = value; }
        public string[][] UserQuests { get => userQuests; set => userQuests = value; }
        public string ServerVersion { get => serverVersion; set => serverVersion = value; }        
    }
}
