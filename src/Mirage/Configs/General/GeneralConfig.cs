/*
 * Static key-value store of server-supplied settings, filled once from ServerStartupData and read
 * through typed getters. Most getters build a key string, often from the lower-cased rarity name
 * and a level, and parse the stored string. They fall back to a default when the key is missing or
 * not parseable. Before Initialize runs, the dictionary is empty, so every lookup misses.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;

namespace Pelsara.Mirage.Configs.General
{
    public static class GeneralConfig
    {
        static Dictionary<string, string> valuePerKey = new Dictionary<string, string>();
        static bool initialized = false;

        public static int MaxDecks
        {
            // Fixed at 9 rather than read from the server settings.
            get { return 9; }
        }

        public static void Initialize(ServerStartupData startupData)
        {
            // Only the first Initialize takes effect; later calls log a warning and keep the first
            // dictionary.
            if (initialized)
            {
                UnityEngine.Debug.LogWarning("The config was already initialized.");
                return;
            }

            // Keeps the startup dictionary object itself, so lookups read that instance.
            valuePerKey = startupData.GeneralConfig;
            initialized = true;
        }

        public static int GetTargetExperience(Rarity rarity, int level)
        {
            // Example: Rarity.Rare at level 3 reads key "card-exp-required-rare-level-3", and a
            // missing key gives 0.
            return GetIntFromConfig(string.Format("card-exp-required-{0}-level-{1}",
                                                  rarity.ToString().ToLower(),
                                                  level));
        }

        public static int GetLevelupCost(Rarity rarity, int level)
        {
            return GetIntFromConfig(string.Format("card-currency-required-{0}-level-{1}",
                                                  rarity.ToString().ToLower(),
                                                  level));
        }

        public static int GetRarityConversionRate(Rarity rarity)
        {
            // The setting is a comma-separated list indexed by the rarity's numeric enum value:
            // with "1,3,6,12", a rarity whose value is 2 reads 6.
            string values = GetStringFromConfig("card-conversion");

            // Without the setting, fixed rates of 1, 2, 5 and 10 apply to Common, Rare, Epic and
            // Legendary.
            if (string.IsNullOrEmpty(values))
            {
                switch (rarity)
                {
                    case Rarity.Common:
                        return 1;
                    case Rarity.Rare:
                        return 2;
                    case Rarity.Epic:
                        return 5;
                    case Rarity.Legendary:
                        return 10;
                }
            }

            return int.Parse(values.Split(',')[(int)rarity]);
        }

        public static int GetTimerCountdown()
        {
            return GetIntFromConfig("match-turn-timeout-speedy");
        }

        public static int GetFuseRatio(Rarity rarity)
        {
            return GetIntFromConfig(string.Format("card-fusion-ratio-{0}",
                                                  rarity.ToString().ToLower()));
        }

        public static int GetUnlockCost(Rarity rarity)
        {
            return GetIntFromConfig(string.Format("wildcard-required-{0}",
                                                  rarity.ToString().ToLower()));
        }

        public static int GetDeckSize()
        {
            return GetIntFromConfig("deck-size");
        }

        public static int GetMaxMana()
        {
            return GetIntFromConfig("mana-max");
        }

        public static int GetTrialsEntryCost()
        {
            return GetIntFromConfig("trials-entry-coin-cost");
        }

        public static int GetBaseHP()
        {
            return GetIntFromConfig("base-hp");
        }

        public static int GetDefaultRankedReward()
        {
            return GetIntFromConfig("ranked-play-coin-reward-amount");
        }

        public static bool GetFeedbackActive(out bool result)
        {
            // The return value reports whether the key was found and parsed. result holds the
            // parsed flag, and is false otherwise.
            return GetBoolFromConfig("feedback-active", out result);
        }

        public static int GetFeedbackActiveDaysNeeded()
        {
            return GetIntFromConfig("feedback-active-days-needed");
        }

        public static int GetFeedbackCheckPeriodDays()
        {
            return GetIntFromConfig("feedback-check-period-in-days");
        }

        public static string GetStringFromConfig(string key, string def = null)
        {
            string result = string.Empty;
            if (!valuePerKey.TryGetValue(key, out result))
            {
                // A missing key is logged and returns def, which is null unless the caller passes
                // one.
                Debug.Log("Key " + key + " not found");
                return def;
            }

            return result;
        }

        public static int GetIntFromConfig(string key, int def = 0)
        {
            string asString = string.Empty;
            if (!valuePerKey.TryGetValue(key, out asString))
            {
                Debug.Log("Key " + key + " not found");
                return def;
            }


            int result = 0;
            // A present but non-numeric value returns def without logging, unlike a missing key.
            if (!int.TryParse(asString, out result))
            {
                return def;
            }

            return result;
        }

        public static bool GetBoolFromConfig(string key, out bool result)
        {
            result = false;
            string asString = string.Empty;
            if (!valuePerKey.TryGetValue(key, out asString))
            {
                Debug.Log("Key " + key + " not found");
                return false;
            }

            // bool.TryParse accepts "true" or "false" in any letter case; any other text returns
            // false and leaves result false.
            return bool.TryParse(asString, out result);
        }
    }
}
