// Stand-in for the game's backend and game server: the users' state, seeded from seed.json, and the config sent to the client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace MirageServer
{
    /// <summary>Small JSON helpers.</summary>
    static class J
    {
        public static int I(JsonNode n, string key, int def = 0) => n?[key] is JsonValue v && v.TryGetValue(out int i) ? i : int.TryParse(n?[key]?.ToString(), out i) ? i : def;
        public static string S(JsonNode n, string key) => n?[key]?.ToString();
        public static bool B(JsonNode n, string key) => n?[key] is JsonValue v && (v.TryGetValue(out bool b) ? b : v.ToString() == "true");
        public static JsonNode Copy(JsonNode n) => n?.DeepClone();
        public static JsonArray Arr(IEnumerable<JsonNode> items) => new JsonArray(items.ToArray());
        public static JsonArray Strs(IEnumerable<string> items) => Arr(items.Select(s => (JsonNode)s));
        public static ulong Now => (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }

    /// <summary>One player's account and progress.</summary>
    sealed class User
    {
        public string Uid, Password, Token, Name, Queued;
        public int Level = 1, Xp, Trophies, Rank, HighestRank, BonusStars;
        public Dictionary<string, int> Res = new();
        public Dictionary<string, int[]> Cards = new();           // cardId -> [level, exp]
        public List<JsonObject> Decks = new();                    // DeckTemplateData
        public List<string[]> Quests = new();                     // [type, questId, rewardsGranted, progress, canCancel]
        public Dictionary<string, int> Campaign = new();          // stageId -> Progress (0 locked, 1 available, 2 completed)
        public List<JsonObject> Offers = new();                   // DailyOfferData
        public DateTime OffersDay, RewardDay, FirstWinDay;
        public HashSet<string> Seen = new();
        public List<string> Consumed = new();
        public Dictionary<string, int> Friends = new();           // uid -> FriendListStatus (0 accepted, 1 pending, 2 request)
        public List<JsonObject> Pending = new();                  // PendingRewardData
        public Dictionary<string, JsonNode> AdUpgrades = new();   // ad id -> the reward (RewardConfigData) its watched ad grants
        public Session Session;
        public Match Match;
        public bool Updates;
    }

    /// <summary>Every user, the seed, the config built from it and the reward rules.</summary>
    sealed class GameState
    {
        public readonly JsonObject Seed, Config = new();
        public readonly string ConfigHash, BaseUrl;
        public readonly ulong[] Maintenance;   // start and end as Unix times in ms; null without a window
        public readonly Dictionary<string, string> Csv = new();
        public readonly Dictionary<string, User> Users = new(), Tokens = new();
        public readonly Dictionary<string, string> Links = new(), ServiceTokens = new();  // "serviceId:serviceUserId" -> uid; service token -> that key
        public readonly Dictionary<string, (User from, User to, string deckId, string mode)> Challenges = new();
        public readonly List<JsonObject> Templates = new();
        public readonly Random Rng = new();

        public GameState(string seedPath, int port)
        {
            Seed = JsonNode.Parse(System.IO.File.ReadAllText(seedPath)).AsObject();
            BaseUrl = $"http://127.0.0.1:{port}/";
            var cards = new JsonObject { ["units"] = new JsonArray(), ["heroes"] = new JsonArray(), ["spells"] = new JsonArray(), ["buildings"] = new JsonArray() };
            var names = new[] { "units", "heroes", "spells", "buildings" };
            var texts = new Dictionary<string, string>();
            foreach (JsonObject c in Seed["cards"].AsArray())
            {
                var t = new JsonObject { ["cardId"] = S(c, "cardId"), ["collectible"] = true, ["name"] = S(c, "name"), ["cardType"] = I(c, "cardType"), ["kingdom"] = I(c, "kingdom"),
                    ["cardRarity"] = S(c, "cardRarity"), ["manaCost"] = I(c, "manaCost"), ["subTypes"] = J.Copy(c["subTypes"]), ["movement"] = I(c, "movement") };
                string id = S(c, "cardId");
                texts[id + "-name"] = S(c, "name");
                for (int l = 1; l <= 5; l++)
                {
                    var ability = new JsonObject();
                    foreach (var a in c["ability"].AsObject()) ability[a.Key] = a.Value[l - 1].GetValue<int>();
                    t["level" + l] = new JsonObject { ["manaCostModifier"] = 0, ["strength"] = c["str"][l - 1].GetValue<int>(), ["ability"] = ability.ToJsonString() };
                    if (l == 1) t["ability"] = ability.ToJsonString();
                    texts[id + "-text-level-" + l] = S(c, "text");
                }
                cards[names[I(c, "cardType")]].AsArray().Add(t);
                Templates.Add(t);
            }
            // A limited product's ttl is its end as a Unix time in ms: the end of the current period of the seed's duration (counted
            // from the Unix epoch), so that every start within one period gives the same config and the same hash.
            foreach (var p in Seed["shop"].AsObject().Where(p => S(p.Value, "at") == "Limited"))
            {
                ulong period = (ulong)p.Value["ttl"].GetValue<long>();
                p.Value["ttl"] = (J.Now / period + 1) * period;
            }
            // The seed's maintenance window, placed in minutes from the server's start: planned while ahead, refusing sign-in while it runs.
            if (Seed["maintenance"] is JsonObject m)
            {
                long start = (long)J.Now + I(m, "startMinutes") * 60000L;
                Maintenance = new[] { (ulong)start, (ulong)(start + I(m, "minutes") * 60000L) };
            }
            Config["cards"] = cards;
            foreach (var key in new[] { "ranks", "levels", "chests", "general", "shop", "campaign", "quests" }) Config[key] = J.Copy(Seed[key]);
            Config["discounts"] = new JsonObject();
            var localization = new JsonObject();
            foreach (var lang in Seed["texts"].AsObject())
            {
                // The client takes the downloaded file in place of its bundled one: start from the bundled texts.
                var bundled = new[] { System.IO.Directory.GetCurrentDirectory(), AppContext.BaseDirectory }.SelectMany(d => Parents(d))
                    .Select(d => System.IO.Path.Combine(d, "Resources", "Localization", lang.Key + ".csv")).FirstOrDefault(System.IO.File.Exists);
                var csv = new StringBuilder(bundled != null ? System.IO.File.ReadAllText(bundled).TrimEnd() + "\n" : "KEY," + lang.Key + "\n");
                foreach (var kv in texts.Concat(lang.Value.AsObject().Select(p => KeyValuePair.Create(p.Key, p.Value.ToString()))))
                    csv.Append(kv.Key.ToUpperInvariant()).Append(",\"").Append(kv.Value.Replace("\"", "\"\"")).Append("\"\n");
                Csv[lang.Key] = csv.ToString();
                localization[lang.Key] = new JsonObject { ["url"] = BaseUrl + "localization/" + lang.Key + ".csv", ["hash"] = J.Md5(Csv[lang.Key]) };
            }
            Config["localization"] = localization;
            ConfigHash = J.Md5(Config.ToJsonString());
        }

        static IEnumerable<string> Parents(string dir)
        {
            for (var d = new System.IO.DirectoryInfo(dir); d != null; d = d.Parent) yield return d.FullName;
        }

        static int I(JsonNode n, string k) => J.I(n, k);
        static string S(JsonNode n, string k) => J.S(n, k);
        public string NewId(string prefix) => prefix + "-" + Convert.ToHexString(RandomNumberGenerator.GetBytes(6)).ToLowerInvariant();
        public JsonObject Template(string cardId) => Templates.FirstOrDefault(t => S(t, "cardId") == cardId);
        public string General(string key) => S(Seed["general"], key);
        public int GeneralInt(string key) => int.TryParse(General(key), out int v) ? v : 0;

        /// <summary>Makes a user with the seed's starting cards, decks, resources and quests.</summary>
        public User Create(string uid = null, string password = null)
        {
            var u = new User { Uid = uid ?? NewId("u"), Password = password ?? NewId("p") };
            u.Name = "Player " + u.Uid.Substring(Math.Max(0, u.Uid.Length - 4));
            Reset(u);
            Users[u.Uid] = u;
            return u;
        }

        public void Reset(User u)
        {
            var s = Seed["user"];
            u.Level = 1; u.Xp = 0; u.Trophies = J.I(s, "trophies"); u.BonusStars = 0;
            u.Rank = u.HighestRank = RankFor(u.Trophies);
            u.Res = s["resources"].AsObject().ToDictionary(p => p.Key, p => p.Value.GetValue<int>());
            u.Cards = s["cards"].AsArray().ToDictionary(c => c[0].ToString(), c => new[] { c[1].GetValue<int>(), c[2].GetValue<int>() });
            u.Decks.Clear(); GrantDecks(u);
            u.Quests = s["quests"].AsArray().Select(q => NewQuest(q.ToString(), true)).ToList();
            var stages = Seed["campaign"]["stages"].AsArray();
            u.Campaign = stages.ToDictionary(st => S(st, "id"), st => stages.First(x => S(x, "group") == S(st, "group")) == st ? 1 : 0);
            u.Consumed.Clear(); u.Pending.Clear(); u.Offers.Clear();
        }

        /// <summary>Gives the user each starter deck it lacks, with the cards it does not own yet.</summary>
        public void GrantDecks(User u, Grant grant = null)
        {
            foreach (var d in Seed["decks"].AsArray())
            {
                if (u.Decks.Any(x => S(x, "name") == S(d, "name"))) continue;
                foreach (var c in d["cards"].AsArray().Select(c => c.ToString()).Where(c => !u.Cards.ContainsKey(c)))
                    if (grant != null) grant.Card(c, 1); else u.Cards[c] = new[] { 1, 0 };
                u.Decks.Add(new JsonObject { ["deckId"] = NewId("deck"), ["name"] = S(d, "name"), ["kingdom"] = I(d, "kingdom"), ["cards"] = J.Copy(d["cards"]) });
            }
        }

        public string[] NewQuest(string id, bool canCancel)
        {
            var q = Seed["quests"][id];
            int type = Enum.TryParse<QuestKind>(S(q, "type"), out var k) ? (int)k : 0;
            return new[] { type.ToString(), id, "false", "0", canCancel ? "true" : "false" };
        }
        enum QuestKind { NORMAL, HEROIC, UNIQUE }

        /// <summary>Adds progress to each open quest whose objective matches; returns the progress per quest index.</summary>
        public int[] Progress(User u, string objective, int amount)
        {
            foreach (var q in u.Quests.Where(q => q[2] == "false" && S(Seed["quests"][q[1]], "objective") == objective))
                q[3] = Math.Min(int.Parse(q[3]) + amount, I(Seed["quests"][q[1]], "amount")).ToString();
            return u.Quests.Select(q => int.Parse(q[3])).ToArray();
        }

        public int RankFor(int trophies)
        {
            var ranks = Seed["ranks"].AsArray();
            return ranks.Where(r => I(r, "minTrophy") <= trophies).Select(r => I(r, "rank")).DefaultIfEmpty(ranks.Max(r => I(r, "rank"))).Min();
        }

        public int BaseHp(User u) => J.I(Seed["levels"][Math.Min(u.Level, Seed["levels"].AsArray().Count - 1)], "baseHp");
        public JsonArray LevelArray(User u) => new JsonArray(u.Level, u.Xp, BaseHp(u));

        public JsonObject Timers()
        {
            var now = DateTime.UtcNow;
            ulong Ms(DateTime d) => (ulong)new DateTimeOffset(d, TimeSpan.Zero).ToUnixTimeMilliseconds();
            return new JsonObject { ["current"] = J.Now, ["rankReset"] = Ms(new DateTime(now.Year, now.Month, 1).AddMonths(1)), ["questReset"] = Ms(now.Date.AddDays(1)) };
        }

        /// <summary>The user's daily shop state, with the offers rolled again on a new day.</summary>
        public JsonObject Products(User u)
        {
            if (u.OffersDay != DateTime.UtcNow.Date || u.Offers.Count == 0)
            {
                u.OffersDay = DateTime.UtcNow.Date;
                var costs = Seed["offerCosts"];
                u.Offers = u.Cards.Keys.OrderBy(_ => Rng.Next()).Take(3).Select(id => new JsonObject { ["cost"] = J.I(costs, S(Template(id), "cardRarity")), ["resource"] = "soft",
                    ["cardId"] = id, ["type"] = "Card", ["maxReached"] = false }).ToList();
                u.Offers.Add(new JsonObject { ["cost"] = J.I(costs, "wildcard"), ["resource"] = "hard", ["cardId"] = "wildcard", ["type"] = "Wildcard", ["maxReached"] = false });
            }
            var limited = new JsonObject();
            foreach (var p in Seed["shop"].AsObject().Where(p => S(p.Value, "at") == "Limited" && !u.Consumed.Contains(p.Key))) limited[p.Key] = J.Copy(p.Value);
            return new JsonObject { ["consumed"] = J.Strs(u.Consumed), ["offers"] = J.Arr(u.Offers.Select(J.Copy)), ["limited"] = limited };
        }

        public JsonObject Startup(User u, string clientHash)
        {
            var user = new JsonObject
            {
                ["profile"] = new JsonObject { ["level"] = LevelArray(u), ["uid"] = u.Uid, ["name"] = u.Name },
                ["trophies"] = u.Trophies, ["bonusStars"] = u.BonusStars, ["rank"] = u.Rank, ["highestRank"] = u.HighestRank,
                ["offers"] = Products(u),
                ["cards"] = J.Arr(u.Cards.Select(c => (JsonNode)new JsonObject { ["cardId"] = c.Key, ["level"] = c.Value[0], ["exp"] = c.Value[1] })),
                ["decks"] = J.Arr(u.Decks.Select(J.Copy)),
                ["quests"] = Quests(u),
                ["campaign"] = new JsonObject(u.Campaign.Select(c => KeyValuePair.Create(c.Key, (JsonNode)c.Value))),
                ["resources"] = new JsonObject(u.Res.Select(r => KeyValuePair.Create(r.Key, (JsonNode)r.Value))),
            };
            return new JsonObject { ["hash"] = ConfigHash, ["maintenance"] = Maintenance == null ? null : J.Strs(Maintenance.Select(t => t.ToString())), ["version"] = S(Seed, "version"), ["config"] = clientHash == ConfigHash ? null : J.Copy(Config),
                ["user"] = user, ["timers"] = Timers(), ["activeMatchId"] = u.Match?.Id };
        }

        public void Send(User u, int type, JsonNode data) => u?.Session?.Send(type, data);
        public void Fail(User u, int type, int code, string message) => u?.Session?.Fail(type, code, message);

        public JsonArray Quests(User u) => J.Arr(u.Quests.Select(q => (JsonNode)J.Strs(q)));

        public JsonArray FriendStatus(User f, int listStatus) =>
            J.Strs(new[] { f.Uid, f.Name, f.Level.ToString(), (f.Session == null ? 1 : 2).ToString(), listStatus.ToString() });
    }

    /// <summary>Applies rewards and costs to a user and reports them in the shape of ReceivedRewardsData.</summary>
    sealed class Grant
    {
        readonly GameState g;
        readonly User u;
        readonly JsonObject resources = new(), cards = new();
        readonly JsonArray contents = new(), visualIds = new();
        JsonObject trophies;
        /// <summary>The soft a ranked win pays (the win and a first win of the day), which the client shows as the ranked-win reward.</summary>
        public int RankReward;
        public bool FirstWin;

        public Grant(GameState g, User u) { this.g = g; this.u = u; }

        public Grant Res(string id, int amount)
        {
            u.Res[id] = u.Res.GetValueOrDefault(id) + amount;
            var r = (resources[id] ??= new JsonObject { ["spent"] = 0, ["received"] = 0, ["current"] = 0 }).AsObject();
            r[amount < 0 ? "spent" : "received"] = J.I(r, amount < 0 ? "spent" : "received") + Math.Abs(amount);
            r["current"] = u.Res[id];
            return this;
        }

        /// <summary>Marks the resource received as upgradable by the ad (hasAdUpgrade); the watched ad grants the amount again.</summary>
        public Grant AdUpgrade(string ad, string id, int amount)
        {
            resources[id]["hasAdUpgrade"] = true;
            u.AdUpgrades[ad] = new JsonObject { ["resources"] = new JsonObject { [id] = amount } };
            return this;
        }

        /// <summary>The first copy of a card unlocks it at level 1; further copies are experience, and negative copies are spent.</summary>
        public Grant Card(string id, int copies)
        {
            var r = (cards[id] ??= new JsonObject { ["spent"] = 0, ["received"] = 0, ["current"] = 0 }).AsObject();
            r[copies < 0 ? "spent" : "received"] = J.I(r, copies < 0 ? "spent" : "received") + Math.Abs(copies);
            if (!u.Cards.TryGetValue(id, out var c)) { u.Cards[id] = c = new[] { 1, 0 }; copies--; }
            c[1] += copies;
            r["current"] = c[1];
            return this;
        }

        public Grant Chest(string chestId, JsonNode spec)
        {
            var got = new JsonObject();
            string[] rarities = { "common", "rare", "epic", "legendary" };
            int total = rarities.Sum(r => J.I(spec, r));
            for (int i = 0; i < J.I(spec, "cardsAmount"); i++)
            {
                int roll = g.Rng.Next(Math.Max(total, 1)), k = 0;
                while (k < 3 && roll >= J.I(spec, rarities[k])) roll -= J.I(spec, rarities[k++]);
                var pool = g.Templates.Where(t => J.S(t, "cardRarity") == rarities[k]).ToList();
                if (pool.Count == 0) pool = g.Templates;
                string id = J.S(pool[g.Rng.Next(pool.Count)], "cardId");
                Card(id, 1);
                got[id] = J.I(got, id) + 1;
            }
            contents.Add(got);
            visualIds.Add(chestId);
            return this;
        }

        /// <summary>Applies a RewardConfigData: resources, cards and chests.</summary>
        public Grant Apply(JsonNode reward)
        {
            foreach (var r in reward?["resources"]?.AsObject() ?? new JsonObject()) Res(r.Key, r.Value.GetValue<int>());
            foreach (var c in reward?["cards"]?.AsArray() ?? new JsonArray()) Card(c.ToString(), 1);
            foreach (var c in reward?["chests"]?.AsObject() ?? new JsonObject()) Chest(c.Key, c.Value);
            return this;
        }

        public Grant Xp(int amount)
        {
            var levels = g.Seed["levels"].AsArray();
            u.Xp += amount;
            // levels[0] is empty: the client counts levels from 1.
            while (u.Level < levels.Count - 1 && u.Xp >= J.I(levels[u.Level], "expRequired")) u.Xp -= J.I(levels[u.Level++], "expRequired");
            return this;
        }

        /// <summary>Changes trophies and rank; reaching a new best rank grants that rank's rewards.</summary>
        public Grant Trophies(int delta)
        {
            int previous = u.Trophies;
            u.Trophies = Math.Max(0, previous + delta);
            u.Rank = g.RankFor(u.Trophies);
            if (u.Rank < u.HighestRank)
            {
                u.HighestRank = u.Rank;
                Apply(g.Seed["ranks"].AsArray().First(r => J.I(r, "rank") == u.Rank)["rewards"]);
            }
            trophies = new JsonObject { ["previous"] = previous, ["dif"] = u.Trophies - previous, ["current"] = u.Trophies };
            return this;
        }

        public JsonObject Json() => new JsonObject
        {
            ["resources"] = J.Copy(resources), ["cards"] = J.Copy(cards), ["rankReward"] = RankReward, ["hasBonusStar"] = false, ["hasFirstWin"] = FirstWin,
            ["level"] = g.LevelArray(u), ["trophies"] = J.Copy(trophies),
            ["chests"] = visualIds.Count == 0 ? null : new JsonObject { ["contents"] = J.Copy(contents), ["visualIds"] = J.Copy(visualIds) },
        };

        /// <summary>The ShopItemData / card-unlocked shape: resources, cards and level only.</summary>
        public JsonObject Items() => new JsonObject { ["resources"] = J.Copy(resources), ["cards"] = J.Copy(cards), ["level"] = g.LevelArray(u) };
    }
}
