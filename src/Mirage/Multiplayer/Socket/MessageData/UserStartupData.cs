/*
 * Startup payload for a user: profile, trophies, bonus stars, ranks, offers, owned cards, decks,
 * quest rows, campaign values and resources.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using System.Collections.Generic;
    using UnityEngine;

    public class UserStartupData {
        public ProfileData profile;

        public int trophies;
        public int bonusStars;
        public int rank;
        public int highestRank;

        public UserProductData offers;
        /// <summary>
        /// Cards, decks, quests and resources start empty; profile, offers and campaign stay null
        /// unless set.
        /// </summary>
        public List<CollectionData> cards = new List<CollectionData>();
        public List<DeckTemplateData> decks = new List<DeckTemplateData>();
        public string[][] quests = new string[0][]; // see QuestUserData
        public Dictionary<string, int> campaign;
        public Dictionary<string, int> resources = new Dictionary<string, int>();
    }
}
