/*
 * Shared data for every card kind, resolving per-level values from the levelConfig list, where
 * level N is stored at index N-1. The current Level drives the ManaCost and Ability properties.
 * Subclasses supply the card type and the matching collection card object.
 */
using System;
using Pelsara.Mirage.Configs.Decks;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.DeckVisualization;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.CardVisualization;

namespace Pelsara.Mirage.Configs.Cards
{
    public abstract class CardTemplate : IVisualizableAsCard
    {
        string id;
        string localizationKey;
        bool collectible;
        string cardName;
        int manaCost;
        Rarity rarity;
        Kingdom kingdom;
        string text = string.Empty;

        protected List<CardLevel> levelConfig;
        private CardVisualsDataItem visuals;
        int level = 1;

        public abstract CardType CardType { get; }

        public CardTemplate(string id,
                            bool collectible,
                            string cardName,
                            Rarity rarity,
                            Kingdom kingdom,
                            int manaCost,
                            List<CardLevel> levelConfig,
                            CardVisualsDataItem visuals,
                            string localizationKey = null)
        {
            this.id = id;
            // A null or empty localizationKey falls back to the card id.
            this.localizationKey = !string.IsNullOrEmpty(localizationKey) ? localizationKey : id;
            this.collectible = collectible;
            this.cardName = cardName;
            this.rarity = rarity;
            this.kingdom = kingdom;
            this.manaCost = manaCost;
            this.levelConfig = levelConfig;
            this.visuals = visuals;
        }

        public string Id
        {
            get { return id; }
        }

        public string CardId
        {
            get { return id; }
        }

        public string LocalizationKey
        {
            get
            {
                return localizationKey;
            }
        }

        public bool Collectible
        {
            get { return collectible; }
        }

        public string CardName
        {
            get { return cardName; }
        }

        public int ManaCost
        {
            get { return GetManaCost(Level); }
        }

        public Rarity Rarity
        {
            get { return rarity; }
        }

        public Kingdom Kingdom
        {
            get { return kingdom; }
        }

        public string Text
        {
            get { return text; }
        }

        public int Level
        {
            get { return level; }
            // Clamped to at least 1, so setting 0 or -5 stores 1. Nothing caps it at
            // levelConfig.Count.
            set { level = Math.Max(value, 1); }
        }

        public Ability Ability
        {
            get { return GetAbility(Level); }
        }

        public CardVisualsDataItem Visuals
        {
            get { return visuals; }
        }

        /// <summary>
        /// Level 1 reads levelConfig[0]. A level below 1 or above levelConfig.Count indexes outside
        /// the list and throws ArgumentOutOfRangeException.
        /// </summary>
        public Ability GetAbility(int level)
        {
            int realLevel = level - 1; // levels start at 1
            return levelConfig[realLevel].Ability;
        }

        public virtual int GetManaCost(int level)
        {
            int realLevel = level - 1; // levels start at 1
            // Subtracts the level's modifier from the base cost: a base of 5 with modifier 1 at
            // level 2 gives 4. A negative modifier raises the cost.
            return manaCost - levelConfig[realLevel].ManaCostModifier;
        }

        /// <summary>
        /// Hex colour string per rarity, read by Rarity key. Looking up a rarity not listed here
        /// through the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<Rarity, string> RarityColors = new Dictionary<Rarity, string>()
        {
            { Rarity.Common, "#e2e2e2" },
            { Rarity.Rare, "#47b0ff" },
            { Rarity.Epic, "#c962ff" },
            { Rarity.Legendary, "#ff722b" },
        };

        /// <summary>
        /// Subclasses return the collection card type that matches their template, built for the
        /// given level.
        /// </summary>
        public abstract CollectionCard GetCollectionCard(int level = 1);
    }
}
