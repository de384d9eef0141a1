// Stand-in for the Unity player: calls the [RuntimeInitializeOnLoadMethod] methods, creates the
// game's bootstrap, runs frames and takes typed commands on standard input so a person can play:
// look, click PATH [BUTTON], type PATH TEXT, drag PATH PATH|POINTS, choose PATH OPTION, key KEY, link URL,
// wait SECONDS, quit. The pointer and keys go through the engine stand-in's PlayerInput, as a player's hand.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Pelsara.Mirage.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MirageHost
{
    public static class Program
    {
        private const float FrameTime = 1f / 30f;
        private static readonly BlockingCollection<string> commands = new BlockingCollection<string>();

        public static int Main(string[] args)
        {
            EnginePlayer.DebugBuild = Environment.GetEnvironmentVariable("MIRAGE_DEVELOPMENT_BUILD") == "1";
            var game = typeof(Pelsara.Mirage.StateMachine.State).Assembly;
            EnginePlayer.RunInitializeOnLoadMethods(game);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Type bootstrap = game.GetType("Pelsara.Mirage.GameBootstrap");
            if (bootstrap == null)
            {
                Console.Error.WriteLine("the game's bootstrap is not in the build yet");
                return 1;
            }
            new GameObject("Bootstrap").AddComponent(bootstrap);
            new Thread(ReadCommands) { IsBackground = true }.Start();

            float waitUntil = 0f;
            while (!EnginePlayer.QuitRequested)
            {
                Frame();
                if (Time.unscaledTime < waitUntil || !commands.TryTake(out string line))
                    continue;
                if (line == null || line.Trim() == "quit")
                    break;
                try
                {
                    waitUntil = Run(line.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            EnginePlayer.Shutdown();
            return 0;
        }

        private static void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line);
            commands.Add(null);
        }

        private static void Frame()
        {
            EnginePlayer.RunFrame(FrameTime);
            Thread.Sleep((int)(FrameTime * 1000));
        }

        /// <summary>Runs one command; returns the time (unscaled: the game may be paused) until which the next one waits.</summary>
        private static float Run(string line)
        {
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (words.Length > 0 ? words[0] : "")
            {
                case "look":
                    Look();
                    break;
                case "click":
                    PlayerInput.Click(Find(words[1]), words.Length > 2 ? Enum.Parse<PointerEventData.InputButton>(words[2], true) : PointerEventData.InputButton.Left, Frame);
                    break;
                case "type":
                    TypeText(Find(words[1]), words.Length > 2 ? words[2] : "");
                    break;
                case "drag":
                    // TO is a path, or points of the screen "X,Y X,Y ..." (pixels from the bottom left) that the pointer goes through.
                    Vector2[] points = words[2].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(',').Select(n => float.TryParse(n, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray())
                        .TakeWhile(p => p.Length == 2 && !p.Any(float.IsNaN)).Select(p => new Vector2(p[0], p[1])).ToArray();
                    PlayerInput.Drag(Find(words[1]), () => PlayerInput.Find(words[2]), Frame, points);
                    break;
                case "choose":
                    PlayerInput.Choose(Find(words[1]), words.Length > 2 ? words[2] : "");
                    break;
                case "key":
                    PlayerInput.Press(Enum.Parse<KeyCode>(words[1], true), Frame);
                    break;
                case "link":
                    UnityDeeplinks[] takers = UnityEngine.Object.FindObjectsOfType<UnityDeeplinks>();
                    if (takers.Length == 0)
                        Console.WriteLine("! nothing takes links yet");
                    foreach (UnityDeeplinks deeplinks in takers)
                        deeplinks.Launch(line.Substring(line.IndexOf(' ') + 1).Trim());
                    break;
                case "wait":
                    return Time.unscaledTime + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                case "":
                    break;
                default:
                    Console.WriteLine("! commands: look, click PATH [right|middle], type PATH TEXT, drag FROM TO (TO a path or screen points X,Y ...), choose PATH OPTION, key KEY, link URL, wait SECONDS, quit");
                    break;
            }
            return Time.unscaledTime + 0.2f;
        }

        private static string PathOf(Transform t) => PlayerInput.PathOf(t);

        private static GameObject Find(string path) => PlayerInput.Find(path) ?? throw new ArgumentException("no active object " + path);

        /// <summary>Prints each active object that shows a text or takes input, with its path, what takes the pointer there and where it shows on the screen, and a dropdown's options.</summary>
        private static void Look()
        {
            foreach (GameObject root in EnginePlayer.RootGameObjects)
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    string text = t.GetComponent<TMP_Text>()?.text ?? t.GetComponent<Text>()?.text ?? t.GetComponent<TextMesh>()?.text;
                    Selectable input = t.GetComponent<Selectable>();
                    TMP_InputField field = t.GetComponent<TMP_InputField>();
                    string[] handlers = t.GetComponents<Component>().Where(c => c is IEventSystemHandler && !(c is Selectable)).Select(c => c.GetType().Name).ToArray();
                    List<string> options = t.GetComponent<TMP_Dropdown>()?.options.Select(o => o.text).ToList() ?? t.GetComponent<Dropdown>()?.options.Select(o => o.text).ToList();
                    // What shows on the board (a tile, a base, a unit): the game's visualizers outside the UI.
                    Component shown = PlayerInput.IsUI(t) ? null : t.GetComponent<IDataVisualizer>() as Component;
                    // An image filled in part (a bar, as the turn timer's) shows how full it is.
                    float? fill = t.GetComponent<Image>()?.fillAmount is float amount && amount < 1f ? amount : null;
                    if (!string.IsNullOrEmpty(text) || (input != null && input.interactable) || field != null || handlers.Length > 0 || shown != null || fill != null)
                        Console.WriteLine("  " + PathOf(t) + (input != null || field != null ? " [" + (input != null ? input.GetType().Name : "TMP_InputField") + "]" : "") + (handlers.Length > 0 ? " {" + string.Join(",", handlers) + "}" : "") + (shown != null ? " <" + shown.GetType().Name + ">" : "") + (handlers.Length > 0 || input != null || shown != null || (text != null && !PlayerInput.IsUI(t)) ? " @" + PlayerInput.ScreenPosition(t.gameObject) : "") + (string.IsNullOrEmpty(text) ? "" : " \"" + text + "\"") + (fill == null ? "" : " filled " + fill.Value.ToString("0.00"))
                            + (options == null ? "" : " options: " + string.Join(", ", options.Select((o, i) => i + " \"" + o + "\"")) + " (chosen " + (t.GetComponent<TMP_Dropdown>()?.value ?? t.GetComponent<Dropdown>().value) + ")"));
                }
        }

        private static void TypeText(GameObject target, string text)
        {
            TMP_InputField field = target.GetComponent<TMP_InputField>() ?? throw new ArgumentException("no input field at " + PathOf(target.transform));
            field.text = text;
            field.onEndEdit?.Invoke(text);
        }
    }
}
