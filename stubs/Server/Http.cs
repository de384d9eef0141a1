// Stand-in for the game's backend and game server: the backend's HTTP requests (sign-in, account links, startup messages, language files).
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace MirageServer
{
    /// <summary>Answers POST auth/login, auth/service, auth/link and game/messages, and GET localization/&lt;language&gt;.csv.</summary>
    static class Http
    {
        public static async Task Handle(HttpListenerContext context, GameState state)
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            int status = 200;
            string reply;
            try
            {
                string body = await new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEndAsync();
                var request = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body);
                lock (state) reply = Answer(state, path, request, ref status);
            }
            catch (Exception e)
            {
                status = 400;
                reply = Error(e.Message);
            }
            Program.Log($"HTTP {context.Request.HttpMethod} /{path} -> {status}");
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = path.EndsWith(".csv") ? "text/csv" : "application/json";
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }

        static string Error(string message, int code = 0) => new JsonObject { ["code"] = code, ["message"] = message }.ToJsonString();

        static string Answer(GameState state, string path, JsonNode request, ref int status)
        {
            if (path.StartsWith("localization/") && state.Csv.TryGetValue(Path.GetFileNameWithoutExtension(path), out var csv))
                return csv;
            User user = null;
            if (path != "auth/login" && (J.S(request, "token") is not string token || !state.Tokens.TryGetValue(token, out user)))
            {
                status = path.StartsWith("auth/") || path.StartsWith("game/") ? 401 : 404;
                return Error(status == 401 ? "unknown token" : "unknown path " + path);
            }
            switch (path)
            {
                case "auth/login":
                {
                    if (state.Maintenance != null && state.Maintenance[0] <= J.Now && J.Now < state.Maintenance[1])
                    {
                        status = 503;
                        return Error("maintenance");
                    }
                    string uid = J.S(request, "userId"), password = J.S(request, "password");
                    if (!string.IsNullOrEmpty(uid) && state.Users.TryGetValue(uid, out user) && user.Password != password)
                    {
                        status = 401;
                        return Error("wrong password");
                    }
                    if (user == null && !string.IsNullOrEmpty(uid))
                    {
                        // A uid this run has not seen played in an earlier run (the stand-in keeps state in memory only): its
                        // account is rebuilt from the seed under that uid, past the tutorial group it had finished.
                        user = state.Create(uid, string.IsNullOrEmpty(password) ? null : password);
                        string tutorial = J.S(state.Seed["campaign"]["groups"][0], "id");
                        foreach (var stage in state.Seed["campaign"]["stages"].AsArray().Where(st => J.S(st, "group") == tutorial))
                            user.Campaign[J.S(stage, "id")] = 2;
                    }
                    user ??= state.Create();
                    return SignIn(state, user);
                }
                case "auth/service":
                {
                    string key = J.S(request["service"], "serviceId") + ":" + J.S(request["service"], "serviceUserId");
                    string serviceToken = state.NewId("st");
                    state.ServiceTokens[serviceToken] = key;
                    if (!state.Links.TryGetValue(key, out var linked) || linked == user.Uid)
                    {
                        state.Links[key] = user.Uid;
                        return new JsonObject { ["selectAccount"] = null, ["serviceToken"] = serviceToken }.ToJsonString();
                    }
                    var accounts = new[] { user, state.Users[linked] }.Select(a => (JsonNode)new JsonObject { ["uid"] = a.Uid, ["level"] = a.Level, ["cards"] = a.Cards.Count,
                        ["resources"] = new JsonObject { ["soft"] = a.Res.GetValueOrDefault("soft"), ["hard"] = a.Res.GetValueOrDefault("hard"), ["wildcard"] = a.Res.GetValueOrDefault("wildcard") } });
                    return new JsonObject { ["selectAccount"] = J.Arr(accounts), ["serviceToken"] = serviceToken }.ToJsonString();
                }
                case "auth/link":
                {
                    if (!state.ServiceTokens.TryGetValue(J.S(request, "serviceToken") ?? "", out var key) || !state.Links.TryGetValue(key, out var linked))
                    {
                        status = 400;
                        return Error("unknown service token");
                    }
                    var chosen = J.I(request, "index") == 0 ? user : state.Users[linked];
                    state.Links[key] = chosen.Uid;
                    return SignIn(state, chosen);
                }
                case "game/messages":
                {
                    var unseen = state.Seed["messages"].AsArray().Where(m => user.Seen.Add(J.S(m, "messageId"))).Select(m => (JsonNode)new JsonObject { ["messageId"] = J.S(m, "messageId"),
                        ["count"] = 1, ["img"] = J.S(m, "img"), ["clickType"] = J.S(m, "clickType") });
                    return new JsonObject { ["msgs"] = J.Arr(unseen) }.ToJsonString();
                }
            }
            status = 404;
            return Error("unknown path " + path);
        }

        static string SignIn(GameState state, User user)
        {
            if (user.Token != null) state.Tokens.Remove(user.Token);
            user.Token = state.NewId("t");
            state.Tokens[user.Token] = user;
            return new JsonObject { ["uid"] = user.Uid, ["password"] = user.Password, ["token"] = user.Token }.ToJsonString();
        }
    }
}
