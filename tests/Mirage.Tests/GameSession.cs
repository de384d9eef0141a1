using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Obbetro;
using Pelsara.Mirage;
using Pelsara.Pangaea.Client;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mirage.Tests
{
    /// <summary>
    /// The game as the player runs it: the server stand-in on a free loopback port, the client's
    /// settings pointed at it, the bootstrap, and frames until a condition holds.
    /// </summary>
    public static class GameSession
    {
        private static bool started;

        public static void Start([CallerFilePath] string source = "")
        {
            if (started)
            {
                return;
            }
            started = true;
            Environment.SetEnvironmentVariable("MIRAGE_DATA_DIR", Path.Combine(Path.GetTempPath(), "mirage-tests-" + Guid.NewGuid().ToString("N")));
            EnginePlayer.ResourcesFolder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../Resources"));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Assembly.Load("Server").GetType("MirageServer.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { new[] { "--port", port.ToString() } });

            PangaeaEnvironment backend = PangaeaSettings.ResourceLoadSettings().GetCurrentEnvironment();
            backend.Url = $"http://127.0.0.1:{port}/";
            backend.SocketUrl = $"ws://127.0.0.1:{port}/obbetro/";
            foreach (ObbetroEnvironment environment in ObbetroConfig.ResourceLoadSettings().Environments)
            {
                environment.Port = port.ToString();
            }

            EnginePlayer.RunInitializeOnLoadMethods(typeof(GameBootstrap).Assembly);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("Bootstrap").AddComponent<GameBootstrap>();
        }

        /// <summary>Runs frames (about 30 a second) until the condition holds; false after the time-out.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 20f)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                EnginePlayer.RunFrame(1f / 30f);
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(5);
            }
            return false;
        }

        public static GameObject Find(string path) =>
            EnginePlayer.RootGameObjects.SelectMany(root => root.GetComponentsInChildren<Transform>())
                .FirstOrDefault(t => t.gameObject.activeInHierarchy && PathOf(t) == path)?.gameObject;

        public static bool Click(string path)
        {
            Button button = Find(path)?.GetComponent<Button>();
            button?.OnPointerClick(new PointerEventData(EventSystem.current));
            return button != null;
        }

        private static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
