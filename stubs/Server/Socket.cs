// Stand-in for the game's backend and game server: the game socket (control packets, data packets) and the answer to each message.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace MirageServer
{
    /// <summary>One open socket of a user; frames go out one at a time through a queue.</summary>
    sealed class Session
    {
        public readonly WebSocket Ws;
        public readonly string Id;
        readonly Channel<string> outbox = Channel.CreateUnbounded<string>();
        int counter;

        public Session(WebSocket ws, string id) { Ws = ws; Id = id; }

        public void Post(string frame) => outbox.Writer.TryWrite(frame);
        public void Send(int type, JsonNode data) => Post(new JsonObject { ["type"] = type, ["data"] = data, ["id"] = ++counter }.ToJsonString());
        public void Fail(int type, int code, string message) => Post(new JsonObject { ["type"] = type, ["error"] = new JsonObject { ["code"] = code, ["message"] = message }, ["id"] = ++counter }.ToJsonString());
        public void Close() => outbox.Writer.TryComplete();

        public async Task Pump()
        {
            try
            {
                await foreach (var frame in outbox.Reader.ReadAllAsync())
                    await Ws.SendAsync(Encoding.UTF8.GetBytes(frame), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception) { }
        }
    }

    /// <summary>Accepts ws://host/obbetro/?token=..., keeps it alive with pings and answers every data packet.</summary>
    static class Socket
    {
        public static async Task Run(HttpListenerContext context, GameState state)
        {
            User user = null;
            lock (state) state.Tokens.TryGetValue(context.Request.QueryString["token"] ?? "", out user);
            if (context.Request.Url.AbsolutePath.Trim('/') != "obbetro" || user == null)
            {
                Program.Log($"WS {context.Request.Url.AbsolutePath} refused (unknown token)");
                context.Response.StatusCode = 401;
                context.Response.Close();
                return;
            }
            var ws = (await context.AcceptWebSocketAsync(null, TimeSpan.FromSeconds(20))).WebSocket;
            var session = new Session(ws, state.NewId("s"));
            lock (state)
            {
                user.Session?.Close();
                user.Session = session;
                Presence(state, user);
            }
            Program.Log($"WS {user.Uid} connected as {session.Id}");
            var pump = session.Pump();
            using var stop = new CancellationTokenSource();
            _ = Task.Run(async () =>
            {
                while (!stop.IsCancellationRequested)
                {
                    session.Post($"\"obbetro::ping::{J.Now}\"");
                    await Task.Delay(20000, stop.Token).ContinueWith(_ => { });
                }
            });
            try
            {
                var buffer = new byte[16384];
                var message = new MemoryStream();
                while (ws.State == WebSocketState.Open)
                {
                    var r = await ws.ReceiveAsync(buffer, CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    Receive(state, user, session, text);
                }
                await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
            }
            catch (Exception e) { Program.Log($"WS {user.Uid} {e.Message}"); }
            stop.Cancel();
            session.Close();
            lock (state)
            {
                if (user.Session == session) user.Session = null;
                Presence(state, user);
            }
            Program.Log($"WS {user.Uid} closed {session.Id}");
        }

        static void Receive(GameState state, User user, Session session, string text)
        {
            if (text.StartsWith("\""))
            {
                string control = JsonNode.Parse(text).ToString();
                if (control.StartsWith("obbetro::id::")) session.Post($"\"obbetro::id::{session.Id}\"");
                if (!control.StartsWith("obbetro::pong::")) Program.Log($"WS {user.Uid} {control}");
                return;
            }
            var packet = JsonNode.Parse(text);
            int type = J.I(packet, "type");
            var data = packet["data"] ?? new JsonObject();
            string shown = data.ToJsonString();
            Program.Log($"WS {user.Uid} <- {type} {(shown.Length > 300 ? shown.Substring(0, 300) + "..." : shown)}");
            lock (state)
            {
                try { Dispatch(state, user, type, data); }
                catch (Exception e) { state.Fail(user, type, 0, e.Message); Program.Log($"WS {user.Uid} {type} failed: {e}"); }
            }
        }

        /// <summary>Tells the user's friends with updates on that the user came online or went offline.</summary>
        static void Presence(GameState state, User user)
        {
            foreach (var f in user.Friends.Where(f => f.Value == 0).Select(f => state.Users.GetValueOrDefault(f.Key)).Where(f => f?.Updates == true))
                state.Send(f, 131, new JsonObject { ["from"] = user.Uid, ["online"] = user.Session != null, ["status"] = user.Session != null ? 2 : 1 });
        }

        static void Dispatch(GameState g, User u, int type, JsonNode d)
        {
            var grant = new Grant(g, u);
            string S(string key) => J.S(d, key);
            int I(string key) => J.I(d, key);
            User Other() => g.Users.GetValueOrDefault(S("uid") ?? "");
            switch (type)
            {
                case 20: g.Send(u, 20, new JsonObject { ["time"] = J.Now.ToString() }); return;
                case 40: g.Send(u, 40, g.Startup(u, S("hash"))); return;
                case 41:
                case 42:
                {
                    var deck = type == 42 ? u.Decks.FirstOrDefault(x => J.S(x, "deckId") == S("deckId")) : null;
                    if (type == 42 && deck == null) { g.Fail(u, type, 0, "unknown deck"); return; }
                    var cards = d["cards"]?.AsArray().Select(c => c.ToString()).ToList() ?? new();
                    if (cards.Any(c => !u.Cards.ContainsKey(c))) { g.Fail(u, type, 0, "card not owned"); return; }
                    if (deck == null) u.Decks.Add(deck = new JsonObject { ["deckId"] = g.NewId("deck") });
                    deck["name"] = S("name"); deck["kingdom"] = I("kingdom"); deck["cards"] = J.Strs(cards);
                    if (type == 41) g.Send(u, 41, new JsonObject { ["deckId"] = J.S(deck, "deckId") });
                    return;
                }
                case 43: u.Decks.RemoveAll(x => J.S(x, "deckId") == S("deckId")); return;
                case 45:
                    if (u.RewardDay != DateTime.UtcNow.Date && g.Seed["rewards"]["daily-login"] is JsonNode daily)
                    {
                        u.RewardDay = DateTime.UtcNow.Date;
                        u.Pending.Add(new JsonObject { ["context"] = "daily-login", ["rewards"] = grant.Apply(daily).Json() });
                    }
                    g.Send(u, 45, new JsonObject { ["rewards"] = J.Arr(u.Pending.Select(J.Copy)) });
                    u.Pending.Clear();
                    return;
                case 50:
                {
                    // The bot is "found" after a short search, which MATCHMAKING_CANCEL can still stop.
                    string ticket = u.Queued = g.NewId("queue"), deckId = S("deckId"), mode = S("mode") ?? "casual";
                    g.Send(u, 50, new JsonObject());
                    Task.Delay(J.I(g.Seed, "matchmakingMs", 1000)).ContinueWith(_ =>
                    {
                        lock (g)
                        {
                            if (u.Queued != ticket) return;
                            u.Queued = null;
                            u.Match?.Abandon(u);
                            Match.Start(g, u, deckId, null, null, mode);
                        }
                    });
                    return;
                }
                case 51: u.Queued = null; g.Send(u, 51, new JsonObject()); return;
                case 55:
                    u.Match?.Abandon(u);
                    Match.Start(g, u, S("deckId"), null, null, "campaign", S("stageId"));
                    return;
                case 70:
                case 71:
                {
                    var t = g.Template(S("cardId"));
                    if (t == null) { g.Fail(u, type, 0, "unknown card"); return; }
                    string rarity = J.S(t, "cardRarity"), id = S("cardId");
                    if (type == 71)
                    {
                        int cost = g.GeneralInt("wildcard-required-" + rarity);
                        if (u.Cards.ContainsKey(id) || u.Res.GetValueOrDefault("wildcard") < cost) { g.Fail(u, type, 0, "cannot unlock"); return; }
                        g.Send(u, 71, grant.Res("wildcard", -cost).Card(id, 1).Items());
                        return;
                    }
                    if (!u.Cards.TryGetValue(id, out var c) || c[0] >= 5) { g.Fail(u, type, 0, "cannot fuse"); return; }
                    int target = g.GeneralInt($"card-exp-required-{rarity}-level-{c[0]}"), wild = Math.Max(0, target - c[1]) * g.GeneralInt("card-fusion-ratio-" + rarity);
                    int gold = g.GeneralInt($"card-currency-required-{rarity}-level-{c[0]}");
                    if (u.Res.GetValueOrDefault("wildcard") < wild || u.Res.GetValueOrDefault("soft") < gold) { g.Fail(u, type, 0, "not enough resources"); return; }
                    if (wild > 0) grant.Res("wildcard", -wild);
                    grant.Res("soft", -gold).Xp(10 * c[0]);
                    c[0]++; c[1] = Math.Max(0, c[1] - target);
                    var items = grant.Items();
                    g.Send(u, 70, new JsonObject { ["level"] = items["level"]?.DeepClone(), ["card"] = new JsonObject { ["cardId"] = id, ["exp"] = c[1], ["level"] = c[0] }, ["resources"] = items["resources"]?.DeepClone() });
                    return;
                }
                case 72:   // copies held by cards at the top level become wildcards (fusion stones) at the rarity's conversion rate
                    foreach (var c in u.Cards.Where(c => c.Value[0] >= 5 && c.Value[1] > 0).ToList())
                    {
                        int rate = (g.General("card-conversion") ?? "1,2,5,10").Split(',').Select(int.Parse).ElementAtOrDefault(Array.IndexOf(new[] { "common", "rare", "epic", "legendary" }, J.S(g.Template(c.Key), "cardRarity")));
                        grant.Res("wildcard", c.Value[1] * rate).Card(c.Key, -c.Value[1]);
                    }
                    g.Send(u, 72, new JsonObject { ["rewards"] = grant.Json() });
                    return;
                case 100:
                {
                    var p = g.Seed["shop"][S("packageId") ?? ""];
                    if (p == null || J.S(p, "type") != "ShopTransaction") { g.Fail(u, type, 201, "unsupported product"); return; }
                    if (u.Consumed.Contains(S("packageId"))) { g.Fail(u, type, 204, "already purchased"); return; }
                    if (u.Res.GetValueOrDefault(J.S(p, "resource")) < J.I(p, "cost")) { g.Fail(u, type, 0, "not enough " + J.S(p, "resource")); return; }
                    if (J.S(p, "consumption") != "Consumable") u.Consumed.Add(S("packageId"));
                    g.Send(u, 100, grant.Res(J.S(p, "resource"), -J.I(p, "cost")).Apply(p["rewards"]).Json());
                    return;
                }
                case 101:
                {
                    g.Products(u);
                    var offer = u.Offers.ElementAtOrDefault(I("offerIndex"));
                    if (offer == null || J.B(offer, "maxReached") || u.Res.GetValueOrDefault(J.S(offer, "resource")) < J.I(offer, "cost")) { g.Fail(u, type, 0, "offer not available"); return; }
                    grant.Res(J.S(offer, "resource"), -J.I(offer, "cost"));
                    if (J.S(offer, "type") == "Wildcard") grant.Res("wildcard", 5); else grant.Card(J.S(offer, "cardId"), 1);
                    offer["maxReached"] = true;
                    g.Send(u, 101, grant.Items());
                    return;
                }
                case 103: case 104: g.Fail(u, type, 211, "no store in the stand-in: nothing is paid"); return;
                case 105: g.Fail(u, type, 200, "receipt not valid: the stand-in takes no payment"); return;
                case 108: g.Send(u, 108, g.Products(u)); return;
                case 109:
                    g.Send(u, 109, new JsonObject(g.Seed["shop"].AsObject().Where(p => J.S(p.Value, "type") == "StoreTransaction")
                        .Select(p => KeyValuePair.Create(p.Key, (JsonNode)new JsonObject { ["price"] = J.I(p.Value, "cost"), ["link"] = J.S(g.Seed, "storeLinks") + p.Key }))));
                    return;
                case 110:
                {
                    var q = u.Quests.ElementAtOrDefault(I("questIndex"));
                    var config = q == null ? null : g.Seed["quests"][q[1]];
                    if (q == null || q[2] == "true" || int.Parse(q[3]) < J.I(config, "amount")) { g.Fail(u, type, 0, "quest not complete"); return; }
                    q[2] = "true";
                    g.Send(u, 110, new JsonObject { ["quests"] = g.Quests(u), ["rewards"] = grant.Apply(config["rewards"]).Json() });
                    return;
                }
                case 112:
                {
                    int index = I("questIndex");
                    if (index < 0 || index >= u.Quests.Count || u.Quests[index][4] != "true") { g.Fail(u, type, 0, "quest cannot be cancelled"); return; }
                    var fresh = g.Seed["quests"].AsObject().Select(p => p.Key).Where(id => u.Quests.All(q => q[1] != id)).OrderBy(_ => g.Rng.Next()).FirstOrDefault() ?? u.Quests[index][1];
                    u.Quests[index] = g.NewQuest(fresh, false);
                    u.Quests.ForEach(q => q[4] = "false");
                    g.Send(u, 112, new JsonObject { ["quests"] = g.Quests(u) });
                    return;
                }
                case 114: g.Send(u, 114, new JsonObject { ["quests"] = new JsonArray(u.Quests.Select(q => (JsonNode)int.Parse(q[3])).ToArray()) }); return;
                case 116:
                    for (int i = 0; i < u.Quests.Count; i++)
                        if (u.Quests[i][2] == "true")
                            u.Quests[i] = g.NewQuest(g.Seed["quests"].AsObject().Select(p => p.Key).Where(id => u.Quests.All(q => q[1] != id)).OrderBy(_ => g.Rng.Next()).FirstOrDefault() ?? u.Quests[i][1], true);
                    g.Send(u, 116, new JsonObject { ["quests"] = g.Quests(u), ["timers"] = g.Timers() });
                    return;
                case 130:
                    u.Updates = J.B(d, "active");
                    g.Send(u, 130, new JsonObject { ["friends"] = J.Arr(u.Friends.Where(f => g.Users.ContainsKey(f.Key)).Select(f => (JsonNode)g.FriendStatus(g.Users[f.Key], f.Value))) });
                    return;
                case 132:
                    if (Other() is not User found) { g.Fail(u, type, 0, "no user " + S("uid")); return; }
                    g.Send(u, 132, new JsonObject { ["status"] = g.FriendStatus(found, u.Friends.GetValueOrDefault(found.Uid, 0)) });
                    return;
                case 133:
                {
                    if (Other() is not User f || f == u) { g.Fail(u, type, 0, "no user " + S("uid")); return; }
                    if (u.Friends.TryGetValue(f.Uid, out int status) && status != 1) { g.Fail(u, type, 0, "already friends or requested"); return; }
                    u.Friends[f.Uid] = 1; f.Friends[u.Uid] = 2;
                    g.Send(u, 133, new JsonObject { ["from"] = f.Uid, ["status"] = g.FriendStatus(f, 1) });
                    g.Send(f, 133, new JsonObject { ["from"] = u.Uid, ["status"] = g.FriendStatus(u, 2) });
                    return;
                }
                case 134:
                {
                    if (Other() is not User f || u.Friends.GetValueOrDefault(f.Uid, -1) != 2) { g.Fail(u, type, 0, "no request from " + S("uid")); return; }
                    bool accept = J.B(d, "accept");
                    if (accept) { u.Friends[f.Uid] = f.Friends[u.Uid] = 0; } else { u.Friends.Remove(f.Uid); f.Friends.Remove(u.Uid); }
                    g.Send(f, 134, new JsonObject { ["from"] = u.Uid, ["accepted"] = accept, ["status"] = g.FriendStatus(u, 0) });
                    if (accept) g.Send(u, 134, new JsonObject { ["from"] = f.Uid, ["accepted"] = true, ["status"] = g.FriendStatus(f, 0) });
                    return;
                }
                case 135:
                case 137:
                {
                    if (Other() is not User f || !u.Friends.Remove(f.Uid)) { g.Fail(u, type, 0, "not a friend: " + S("uid")); return; }
                    f.Friends.Remove(u.Uid);
                    g.Send(f, 137, new JsonObject { ["from"] = u.Uid });
                    return;
                }
                case 140:
                {
                    var f = Other();
                    string token = g.NewId("challenge");
                    g.Send(u, 140, new JsonObject { ["from"] = u.Uid, ["token"] = token, ["mode"] = S("mode") });
                    if (f?.Session == null || f.Match != null || u.Friends.GetValueOrDefault(f.Uid, -1) != 0)
                    {
                        g.Send(u, 141, new JsonObject { ["from"] = S("uid"), ["cancel"] = true });
                        return;
                    }
                    g.Challenges[token] = (u, f, S("deckId"), S("mode"));
                    g.Send(f, 140, new JsonObject { ["from"] = u.Uid, ["token"] = token, ["mode"] = S("mode") });
                    return;
                }
                case 141:
                case 142:
                {
                    if (!g.Challenges.Remove(S("token") ?? "", out var c)) { g.Fail(u, type, 0, "unknown challenge"); return; }
                    if (type == 141 && J.B(d, "accept") && c.from.Session != null)
                    {
                        c.from.Match?.Abandon(c.from);
                        c.to.Match?.Abandon(c.to);
                        Match.Start(g, c.from, c.deckId, c.to, S("deckId"), c.mode == "lvl1" ? "lvl1" : "challenge");
                    }
                    else
                        g.Send(u == c.from ? c.to : c.from, 141, new JsonObject { ["from"] = u.Uid, ["cancel"] = true });
                    return;
                }
                case 220:
                {
                    // The watched ad grants the upgrade of the reward the player was last given, once.
                    if (!u.AdUpgrades.Remove(S("ad") ?? "", out var upgrade)) { g.Fail(u, type, 0, "no reward to upgrade"); return; }
                    g.Send(u, 220, grant.Apply(upgrade).Json());
                    return;
                }
                case 1070:
                {
                    var reward = g.Seed["rewards"][S("rewardId") ?? ""];
                    if (reward == null) { g.Fail(u, type, 0, "unknown reward"); return; }
                    g.Send(u, type, grant.Apply(reward).Json());
                    return;
                }
                case 1071:
                    foreach (var t in g.Templates) grant.Card(J.S(t, "cardId"), 1);
                    g.Send(u, 1071, grant.Json());
                    return;
                case 1072: g.Send(u, 1072, grant.Res(S("resource") ?? "soft", I("amount")).Json()); return;
                case 1075: g.GrantDecks(u, grant); g.Send(u, 1071, grant.Json()); return;
                case 1077: u.Match?.Abandon(u); g.Reset(u); return;
                case 1078:
                {
                    var q = u.Quests.ElementAtOrDefault(I("index"));
                    if (q != null) q[3] = J.I(g.Seed["quests"][q[1]], "amount").ToString();
                    goto case 114;
                }
                case 1080: g.Send(u, 1072, grant.Trophies(I("amount")).Json()); return;
                case 1081: grant.Trophies(-u.Trophies); u.HighestRank = u.Rank; g.Send(u, 1072, grant.Json()); return;
                case 81: case 82: case 83: case 84: case 85: case 86: case 1073: case 1076:
                    if (u.Match == null || u.Match.Id != S("matchId")) { g.Fail(u, type, 100, "unknown match " + S("matchId")); return; }
                    u.Match.Handle(u, type, d);
                    return;
                default: g.Fail(u, type, 1, "unknown message type " + type); return;
            }
        }
    }
}
