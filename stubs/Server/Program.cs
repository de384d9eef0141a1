// Stand-in for the game's backend and game server: starts the HTTP backend and the game socket on one local port.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace MirageServer
{
    /// <summary>Reads the port setting, loads the seed and serves every request until the process is killed.</summary>
    static class Program
    {
        static async Task Main(string[] args)
        {
            int index = Array.IndexOf(args, "--port");
            string setting = index >= 0 && index + 1 < args.Length ? args[index + 1] : Environment.GetEnvironmentVariable("MIRAGE_SERVER_PORT");
            int port = int.TryParse(setting, out int p) ? p : 8090;
            var state = new GameState(Path.Combine(AppContext.BaseDirectory, "seed.json"), port);
            var listener = new HttpListener();
            listener.Prefixes.Add(state.BaseUrl);
            listener.Start();
            Log($"listening on {state.BaseUrl} (socket {state.BaseUrl.Replace("http", "ws")}obbetro/)");
            while (true)
            {
                var context = await listener.GetContextAsync();
                _ = Task.Run(() => context.Request.IsWebSocketRequest ? Socket.Run(context, state) : Http.Handle(context, state))
                    .ContinueWith(t => Log($"{context.Request.Url.AbsolutePath} failed: {t.Exception?.InnerException?.Message}"), TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        public static void Log(string line) => Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {line}");
    }
}
