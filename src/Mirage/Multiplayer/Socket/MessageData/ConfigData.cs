/*
 * Top-level configuration gathering cards, ranks, levels, chests, general string settings, shop,
 * discounts, campaign, quests and localization. Several sections are dictionaries keyed by string
 * id, and ranks and chests are lists.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ConfigData
	{
		public CardConfigData cards;
		public List<RankConfigData> ranks;
		public LevelConfigData[] levels;
		public List<ChestConfigData> chests;
		public Dictionary<string, string> general;
		public ShopConfigData shop;
		public Dictionary<string, DiscountsConfigData> discounts;
		public CampaignConfigData campaign; 
		public Dictionary<string, QuestConfigData> quests; 
		public Dictionary<string, LocalizationData> localization; 
	}
}
