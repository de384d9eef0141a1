// Stand-in for the game's backend and game server: a plain match — plays applied as sent, units that advance and fight at the start of their side's turn,
// a bot that plays one card a turn, a destroyed base, forfeit or win cheat ends it with rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace MirageServer
{
    /// <summary>One match between two sides on a 4x5 board; a side without a user is the bot.</summary>
    sealed class Match
    {
        sealed class Side
        {
            public User User;
            public string Uid, Name;
            public int Rank, Trophies, Max = 2, Mana, Kingdom, Units, Spells;
            public List<JsonObject> Deck = new(), Hand = new();   // CardData
            public Dictionary<string, int> Counts = new();
            public List<(JsonObject card, List<string> tiles)> Plays = new();
            public List<JsonObject> Recycles = new();
            public bool Recycled;
            public int Timeouts;
        }

        sealed class Piece { public string Id, TId, Owner; public int Tile, Lvl, Str, Type = -1; }

        const int W = 4, H = 5, HandSize = 4;
        static readonly string[] Boards = { "Neutral_4x5", "Swarm_4x5", "Preserve_4x5", "Besiege_4x5", "Counter_4x5", "Dragon_4x5" };
        static readonly string[] Spawned = { "UnitSpawnedResult", "HeroSpawnedResult", null, "BuildingSpawnedResult" };
        static readonly string[] SpawnKey = { "unitId", "heroId", null, "buildingId" };

        public readonly string Id, Mode, StageId;
        readonly string board;
        readonly GameState g;
        readonly Side[] sides;
        readonly List<Piece> pieces = new();
        int active, turns;
        ulong turnEndsAt;
        List<(JsonObject result, string onlyFor)> results = new();
        JsonObject[] ended;

        Match(GameState g, string mode, string stageId, Side a, Side b, int layout)
        {
            this.g = g; Mode = mode; StageId = stageId; sides = new[] { a, b };
            Id = g.NewId("match");
            board = Boards[Math.Clamp(layout, 0, Boards.Length - 1)];
            for (int s = 0; s < 2; s++)
            {
                var side = sides[s];
                side.Deck = side.Deck.OrderBy(_ => g.Rng.Next()).ToList();
                int hp = side.User != null ? g.BaseHp(side.User) : g.GeneralInt("base-hp");
                pieces.Add(new Piece { Id = g.NewId("base"), TId = "base", Owner = side.Uid, Tile = s == 0 ? 1 : W * H - 2, Str = hp });
                Draw(side, false);
            }
        }

        /// <summary>Starts a match of user a (with deckA) against user b or, when b is null, the bot, and sends MATCH_START to each user.</summary>
        public static Match Start(GameState g, User a, string deckA, User b, string deckB, string mode, string stageId = null)
        {
            var sa = MakeSide(g, a, deckA, null, mode);
            var sb = b != null ? MakeSide(g, b, deckB, null, mode) : MakeSide(g, null, deckA, a, mode);
            var stage = g.Seed["campaign"]["stages"].AsArray().FirstOrDefault(st => J.S(st, "id") == stageId);
            var match = new Match(g, mode, stageId, sa, sb, stage != null ? J.I(stage, "board") : sa.Kingdom);
            match.StartTurn(0);
            match.results.Insert(0, (R("GameStartedResult", new JsonObject()), null));
            foreach (var side in match.sides.Where(s => s.User != null))
            {
                side.User.Match = match;
                g.Send(side.User, 52, new JsonObject { ["echo"] = null, ["matchState"] = match.State(side), ["options"] = match.Options(side),
                    ["gameResults"] = match.Results(side), ["turnEndsAt"] = match.turnEndsAt });
            }
            match.results.Clear();
            return match;
        }

        static Side MakeSide(GameState g, User u, string deckId, User mirrorOf, string mode)
        {
            var owner = u ?? mirrorOf;
            var deck = owner.Decks.FirstOrDefault(d => J.S(d, "deckId") == deckId) ?? owner.Decks.FirstOrDefault()
                ?? new JsonObject { ["kingdom"] = 0, ["cards"] = J.Strs(owner.Cards.Keys.Take(g.GeneralInt("deck-size"))) };
            var side = new Side { User = u, Uid = u?.Uid ?? "cpu-" + mirrorOf.Uid, Name = u?.Name ?? J.S(g.Seed, "botName"),
                Rank = owner.Rank, Trophies = owner.Trophies, Kingdom = J.I(deck, "kingdom") };
            foreach (var id in deck["cards"].AsArray().Select(c => c.ToString()).Where(id => g.Template(id) != null))
            {
                var t = g.Template(id);
                // In a friend challenge's "lvl1" mode every card is dealt at level 1.
                int lvl = mode != "lvl1" && u != null && u.Cards.TryGetValue(id, out var c) ? c[0] : 1;
                side.Deck.Add(new JsonObject { ["id"] = g.NewId("card"), ["tId"] = id, ["lvl"] = lvl, ["mc"] = J.I(t, "manaCost"), ["str"] = J.I(t["level" + lvl], "strength") });
                side.Counts[id] = side.Counts.GetValueOrDefault(id) + 1;
            }
            return side;
        }

        static JsonObject R(string type, JsonObject values) => new JsonObject { ["type"] = type, ["values"] = values };
        void Add(string type, JsonObject values, string onlyFor = null) => results.Add((R(type, values), onlyFor));
        Side SideOf(User u) => sides.First(s => s.User == u);
        Side Other(Side s) => sides[0] == s ? sides[1] : sides[0];
        Piece PieceAt(int tile) => pieces.FirstOrDefault(p => p.Tile == tile);

        JsonObject Results(Side side) => new JsonObject { ["data"] = J.Arr(results.Where(r => r.onlyFor == null || r.onlyFor == side.Uid).Select(r => J.Copy(r.result))) };

        JsonObject State(Side viewer) => new JsonObject
        {
            ["matchId"] = Id, ["boardConfigId"] = board,
            ["board"] = new JsonObject { ["width"] = W, ["height"] = H, ["tiles"] = J.Strs(Enumerable.Range(0, W * H).Select(i => "t" + i)),
                ["pieces"] = J.Arr(pieces.Select(p => (JsonNode)new JsonObject { ["id"] = p.Id, ["tId"] = p.TId, ["cId"] = p.Owner, ["pId"] = "t" + p.Tile, ["lvl"] = p.Lvl, ["str"] = p.Str, ["sts"] = new JsonArray() })) },
            ["players"] = J.Arr(sides.Select((s, i) => (JsonNode)new JsonObject { ["uid"] = s.Uid, ["displayName"] = s.Name, ["rank"] = s.Rank, ["trophies"] = s.Trophies,
                ["maxMana"] = s.Max, ["currentMana"] = s.Mana, ["isCpu"] = s.User == null, ["isActive"] = i == active, ["isStarting"] = i == 0,
                ["cards"] = J.Arr(s == viewer ? s.Hand.Select(J.Copy) : Enumerable.Empty<JsonNode>()) })),
        };

        /// <summary>What the side may do now: each affordable card with its target tiles, and the cards it may recycle.</summary>
        JsonObject Options(Side side)
        {
            side.Plays.Clear();
            side.Recycles.Clear();
            if (sides[active] == side)
            {
                foreach (var card in side.Hand.Where(c => J.I(c, "mc") <= side.Mana))
                {
                    var tiles = Targets(side, card);
                    if (tiles.Count > 0) side.Plays.Add((card, tiles));
                }
                if (!side.Recycled) side.Recycles.AddRange(side.Hand);
            }
            return new JsonObject
            {
                ["playOptions"] = J.Arr(side.Plays.Select(p => (JsonNode)new JsonObject { ["cardId"] = J.S(p.card, "id"),
                    ["tiles"] = J.Arr(p.tiles.Select(t => (JsonNode)new JsonObject { ["tileId"] = t })) })),
                ["recycleOptions"] = J.Strs(side.Recycles.Select(c => J.S(c, "id"))),
            };
        }

        /// <summary>Spells aim at enemy pieces; units, heroes and buildings go on an empty tile of the side's half.</summary>
        List<string> Targets(Side side, JsonObject card)
        {
            bool spell = J.I(g.Template(J.S(card, "tId")), "cardType") == 2;
            int first = side == sides[0] ? 0 : W * (H / 2), last = side == sides[0] ? W * (H / 2 + 1) : W * H;
            return spell ? pieces.Where(p => p.Owner != side.Uid).Select(p => "t" + p.Tile).ToList()
                : Enumerable.Range(first, last - first).Where(i => PieceAt(i) == null).Select(i => "t" + i).ToList();
        }

        void Draw(Side side, bool report)
        {
            while (side.Hand.Count < HandSize && side.Deck.Count > 0)
            {
                var card = side.Deck[0];
                side.Deck.RemoveAt(0);
                side.Hand.Add(card);
                if (report) Add("CardDrawnResult", new JsonObject { ["playerId"] = side.Uid, ["templateId"] = J.S(card, "tId"), ["cardId"] = J.S(card, "id"), ["level"] = J.I(card, "lvl") }, side.Uid);
            }
        }

        void StartTurn(int index)
        {
            active = index;
            var side = sides[index];
            side.Max = Math.Min(side.Max + 1, Math.Max(g.GeneralInt("mana-max"), 1));
            side.Mana = side.Max;
            side.Recycled = false;
            Add("TurnStartedResult", new JsonObject { ["playerId"] = side.Uid });
            Add("MaxManaChangedResult", new JsonObject { ["playerId"] = side.Uid, ["newValue"] = side.Max });
            Add("ManaChangedResult", new JsonObject { ["playerId"] = side.Uid, ["newValue"] = side.Mana });
            Advance(side);
            if (ended != null) return;
            Draw(side, true);
            int seconds = J.I(g.Seed, "turnSeconds", 60), turn = ++turns;
            turnEndsAt = J.Now + (ulong)seconds * 1000;
            // A turn not ended in time is ended by the server.
            System.Threading.Tasks.Task.Delay(seconds * 1000).ContinueWith(_ =>
            {
                lock (g)
                {
                    if (turn != turns || ended != null) return;
                    Program.Log($"{Id}: turn of {sides[active].Uid} timed out");
                    if (++sides[active].Timeouts >= 3) End(Other(sides[active]), 2); else EndTurn();
                    Report(null, null);
                }
            });
        }

        /// <summary>Handles the match messages 81-86 and the cheats 1073/1076 of one user.</summary>
        public void Handle(User u, int type, JsonNode data)
        {
            var side = SideOf(u);
            side.Timeouts = 0;
            string echo = J.S(data, "echo");
            bool myTurn = sides[active] == side;
            switch (type)
            {
                case 81 when myTurn:
                    EndTurn();
                    break;
                case 83 when myTurn:
                {
                    int ci = J.I(data, "cardIndex", -1), ti = J.I(data, "targetIndex", -1);
                    if (ci < 0 || ci >= side.Plays.Count || ti >= side.Plays[ci].tiles.Count) { g.Fail(u, type, 0, "not a play option"); return; }
                    var (card, tiles) = side.Plays[ci];
                    Play(side, card, ti < 0 ? tiles[0] : tiles[ti]);
                    break;
                }
                case 84 when myTurn:
                {
                    int ci = J.I(data, "cardIndex", -1);
                    if (ci < 0 || ci >= side.Recycles.Count) { g.Fail(u, type, 0, "not a recycle option"); return; }
                    var card = side.Recycles[ci];
                    side.Hand.Remove(card);
                    side.Deck.Add(card);
                    side.Recycled = true;
                    Add("CardRecycledResult", new JsonObject { ["cardId"] = J.S(card, "id") }, side.Uid);
                    Draw(side, true);
                    break;
                }
                case 82:
                    End(Other(side), 1);
                    break;
                case 1073:
                    End(side, 0);
                    break;
                case 1076:   // gameplay cheats: "mana" refills mana, "draw" refills the hand
                    if (J.S(data, "cheat") == "mana") Add("ManaChangedResult", new JsonObject { ["playerId"] = side.Uid, ["newValue"] = side.Mana = side.Max });
                    if (J.S(data, "cheat") == "draw") { side.Hand.ForEach(side.Deck.Add); side.Hand.Clear(); Draw(side, true); }
                    break;
                case 85:
                    g.Send(u, 85, new JsonObject { ["echo"] = echo, ["matchId"] = Id, ["options"] = Options(side), ["matchState"] = State(side), ["turnEndsAt"] = turnEndsAt });
                    return;
                case 86:
                    var other = Other(side);
                    g.Send(other.User ?? u, 86, new JsonObject { ["emote"] = J.S(data, "emote") });   // the bot answers with the same emote
                    return;
                default:
                    g.Fail(u, type, 0, "not your turn");
                    return;
            }
            Report(echo, side);
        }

        void EndTurn()
        {
            Add("TurnEndedResult", new JsonObject { ["playerId"] = sides[active].Uid });
            StartTurn(1 - active);
            if (sides[active].User != null || ended != null) return;
            var bot = sides[active];   // the bot plays one card it can afford on a legal tile (a spell only without another) and ends its turn
            Options(bot);
            var plays = bot.Plays.Where(p => J.I(g.Template(J.S(p.card, "tId")), "cardType") != 2).ToList();
            if (plays.Count == 0) plays = bot.Plays;
            if (plays.Count > 0)
            {
                var (card, tiles) = plays[g.Rng.Next(plays.Count)];
                Play(bot, card, tiles[g.Rng.Next(tiles.Count)]);
            }
            if (ended != null) return;
            Add("TurnEndedResult", new JsonObject { ["playerId"] = bot.Uid });
            StartTurn(1 - active);
        }

        /// <summary>
        /// Each unit and hero of the side moves forward by its movement, the front one first; one blocked by an enemy piece attacks it
        /// and stops, and one that steps past the enemy's end hits the enemy base and is spent.
        /// </summary>
        void Advance(Side side)
        {
            int forward = side == sides[0] ? W : -W;
            foreach (var piece in pieces.Where(p => p.Owner == side.Uid && p.Type >= 0).OrderByDescending(p => p.Tile * forward).ToList())
            {
                for (int step = 0; step < J.I(g.Template(piece.TId), "movement") && pieces.Contains(piece) && ended == null; step++)
                {
                    int next = piece.Tile + forward;
                    bool past = next < 0 || next >= W * H;
                    var blocker = past ? pieces.First(p => p.Type < 0 && p.Owner != side.Uid) : PieceAt(next);
                    if (blocker == null)
                    {
                        piece.Tile = next;
                        Add("TileObjectAdvancedResult", new JsonObject { ["tileObjectId"] = piece.Id, ["targetId"] = "t" + next });
                        continue;
                    }
                    if (blocker.Owner != side.Uid) Fight(side, piece, blocker, past ? piece.Str : blocker.Str);
                    break;
                }
            }
        }

        /// <summary>The attacker deals its strength to the defender and takes the given damage; each one at 0 is destroyed, and a destroyed base ends the match.</summary>
        void Fight(Side side, Piece attacker, Piece defender, int taken)
        {
            int dealt = attacker.Str;
            Add("TileObjectAttackedResult", new JsonObject { ["attackerId"] = attacker.Id, ["defenderId"] = defender.Id });
            Add("TileObjectDamagedResult", new JsonObject { ["tileObjectId"] = attacker.Id, ["amount"] = taken });
            Add("TileObjectDamagedResult", new JsonObject { ["tileObjectId"] = defender.Id, ["amount"] = dealt });
            attacker.Str = Math.Max(0, attacker.Str - taken);
            defender.Str = Math.Max(0, defender.Str - dealt);
            Add("StrengthChangedResult", new JsonObject { ["tileObjectId"] = attacker.Id, ["strength"] = attacker.Str });
            Add("StrengthChangedResult", new JsonObject { ["tileObjectId"] = defender.Id, ["strength"] = defender.Str });
            foreach (var piece in new[] { attacker, defender }.Where(p => p.Str == 0))
            {
                pieces.Remove(piece);
                Add("TileObjectDestroyedResult", new JsonObject { ["tileObjectId"] = piece.Id });
            }
            if (defender.Str == 0 && defender.Type < 0) End(side, 0);
        }

        /// <summary>Leaves the match (a new one is starting for the user): it counts as a concession, reported to the other side only.</summary>
        public void Abandon(User u)
        {
            var side = SideOf(u);
            End(Other(side), 1);
            Report(null, null, side);
        }

        void Play(Side side, JsonObject card, string tileId)
        {
            var t = g.Template(J.S(card, "tId"));
            int type = J.I(t, "cardType"), lvl = J.I(card, "lvl"), tile = int.Parse(tileId.Substring(1));
            side.Hand.Remove(card);
            side.Deck.Add(card);
            side.Mana -= J.I(card, "mc");
            Add("CardPlayedResult", new JsonObject { ["cardId"] = J.S(card, "id"), ["tileId"] = tileId, ["playerId"] = side.Uid, ["templateId"] = J.S(card, "tId"), ["level"] = lvl });
            Add("ManaChangedResult", new JsonObject { ["playerId"] = side.Uid, ["newValue"] = side.Mana });
            if (type != 2)
            {
                side.Units++;
                var piece = new Piece { Id = g.NewId("piece"), TId = J.S(card, "tId"), Owner = side.Uid, Tile = tile, Lvl = lvl, Str = J.I(card, "str"), Type = type };
                pieces.Add(piece);
                Add(Spawned[type], new JsonObject { [SpawnKey[type]] = piece.Id, ["templateId"] = piece.TId, ["level"] = lvl, ["playerId"] = side.Uid, ["tileId"] = tileId, ["strength"] = piece.Str });
                return;
            }
            side.Spells++;
            var target = PieceAt(tile);
            int damage = J.I(JsonNode.Parse(J.S(t["level" + lvl], "ability")), "damage");
            if (target == null || damage <= 0) return;
            target.Str = Math.Max(0, target.Str - damage);
            Add("TileObjectDamagedResult", new JsonObject { ["tileObjectId"] = target.Id, ["amount"] = damage });
            Add("StrengthChangedResult", new JsonObject { ["tileObjectId"] = target.Id, ["strength"] = target.Str });
            if (target.Str > 0) return;
            pieces.Remove(target);
            Add("TileObjectDestroyedResult", new JsonObject { ["tileObjectId"] = target.Id });
            if (target.Type < 0) End(side, 0);
        }

        /// <summary>Sends the collected results as MATCH_RESULT (with matchResults once ended): with the echo to the acting user, without to the other.</summary>
        void Report(string echo, Side actor, Side skip = null)
        {
            var matchResults = ended;
            for (int i = 0; i < 2; i++)
            {
                var side = sides[i];
                if (side.User == null || side == skip) continue;
                g.Send(side.User, 80, new JsonObject { ["echo"] = side == actor ? echo : null, ["turnEndsAt"] = turnEndsAt,
                    ["options"] = matchResults == null ? Options(side) : new JsonObject { ["playOptions"] = new JsonArray(), ["recycleOptions"] = new JsonArray() },
                    ["gameResults"] = Results(side), ["matchResults"] = matchResults?[i] });
            }
            results.Clear();
        }

        /// <summary>Ends the match (reason 0 default, 1 conceded, 2 timed out three turns in a row), grants each user's rewards and reports matchResults.</summary>
        void End(Side winner, int reason)
        {
            Add("GameEndedResult", new JsonObject { ["winningPlayerId"] = winner.Uid });
            var players = new JsonObject(sides.Select(s => KeyValuePair.Create(s.Uid, (JsonNode)new JsonObject { ["deck"] = new JsonObject(s.Counts.Select(c => KeyValuePair.Create(c.Key, (JsonNode)c.Value))),
                ["kingdom"] = s.Kingdom, ["rank"] = s.Rank, ["trophies"] = s.Trophies })));
            var outcome = new JsonObject[2];
            for (int i = 0; i < 2; i++)
            {
                var side = sides[i];
                if (side.User == null) continue;
                bool won = side == winner;
                var u = side.User;
                var grant = new Grant(g, u);
                u.AdUpgrades.Clear();   // an ad upgrades only the last match's rewards
                var rule = g.Seed["match"][won ? "win" : "loss"];
                grant.Xp(J.I(rule, "xp"));
                if (Mode == "ranked") grant.Trophies(J.I(rule, "trophies"));
                if (won && Mode == "ranked") grant.Res("soft", grant.RankReward = g.GeneralInt("ranked-play-coin-reward-amount"));
                if (won && Mode == "ranked" && u.FirstWinDay != DateTime.UtcNow.Date)   // first ranked win of the day
                {
                    u.FirstWinDay = DateTime.UtcNow.Date;
                    grant.Res("soft", g.GeneralInt("first-win-currency")).FirstWin = true;
                    grant.RankReward += g.GeneralInt("first-win-currency");
                }
                if (grant.RankReward > 0) grant.AdUpgrade("coin-bonus-reward", "soft", grant.RankReward);   // the coin boost doubles the ranked win's gold
                var stages = g.Seed["campaign"]["stages"].AsArray();
                int stage = stages.ToList().FindIndex(st => J.S(st, "id") == StageId);
                if (won && stage >= 0)   // a won stage is completed and opens the next one
                {
                    grant.Apply(stages[stage][u.Campaign.GetValueOrDefault(StageId) == 2 ? "rewardsRepeat" : "rewardsFirstTime"]);
                    u.Campaign[StageId] = 2;
                    if (stage + 1 < stages.Count && u.Campaign.GetValueOrDefault(J.S(stages[stage + 1], "id")) == 0) u.Campaign[J.S(stages[stage + 1], "id")] = 1;
                }
                g.Progress(u, "play-units", side.Units);
                g.Progress(u, "play-spells", side.Spells);
                g.Progress(u, "matches", 1);
                var quests = g.Progress(u, "win", won ? 1 : 0);
                outcome[i] = new JsonObject { ["winner"] = won, ["reason"] = new[] { "Default", "Conceded", "Timeout" }[reason], ["rewards"] = grant.Json(),
                    ["players"] = J.Copy(players), ["quests"] = new JsonArray(quests.Select(q => (JsonNode)q).ToArray()) };
            }
            ended = outcome;
            foreach (var s in sides.Where(s => s.User?.Match == this)) s.User.Match = null;
        }
    }
}
