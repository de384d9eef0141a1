// Stand-in for the Unity player: calls the [RuntimeInitializeOnLoadMethod] methods, creates the
// game's bootstrap, runs frames and takes typed commands on standard input so a person can play:
// look, click PATH, type PATH TEXT, drag PATH PATH, wait SECONDS, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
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
                if (Time.time < waitUntil || !commands.TryTake(out string line))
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

        /// <summary>Runs one command; returns the game time until which the next one waits.</summary>
        private static float Run(string line)
        {
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (words.Length > 0 ? words[0] : "")
            {
                case "look":
                    Look();
                    break;
                case "click":
                    Click(Find(words[1]));
                    break;
                case "type":
                    TypeText(Find(words[1]), words.Length > 2 ? words[2] : "");
                    break;
                case "drag":
                    Drag(Find(words[1]), Find(words[2]));
                    break;
                case "wait":
                    return Time.time + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                case "":
                    break;
                default:
                    Console.WriteLine("! commands: look, click PATH, type PATH TEXT, drag PATH PATH, wait SECONDS, quit");
                    break;
            }
            return Time.time + 0.2f;
        }

        private static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        private static GameObject Find(string path)
        {
            foreach (GameObject root in EnginePlayer.RootGameObjects)
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                    if (t.gameObject.activeInHierarchy && PathOf(t) == path)
                        return t.gameObject;
            throw new ArgumentException("no active object " + path);
        }

        /// <summary>Prints each active object that shows a text or takes input, with its path.</summary>
        private static void Look()
        {
            foreach (GameObject root in EnginePlayer.RootGameObjects)
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    string text = t.GetComponent<TMP_Text>()?.text ?? t.GetComponent<Text>()?.text;
                    Selectable input = t.GetComponent<Selectable>();
                    TMP_InputField field = t.GetComponent<TMP_InputField>();
                    if (!string.IsNullOrEmpty(text) || (input != null && input.interactable) || field != null)
                        Console.WriteLine("  " + PathOf(t) + (input != null || field != null ? " [" + (input != null ? input.GetType().Name : "TMP_InputField") + "]" : "") + (string.IsNullOrEmpty(text) ? "" : " \"" + text + "\""));
                }
        }

        private static PointerEventData Pointer(GameObject target) => new PointerEventData(EventSystem.current) { pointerPress = target, pointerEnter = target };

        private static void Send<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            foreach (T handler in target.GetComponents<Component>().OfType<T>().ToList())
                call(handler, data);
        }

        private static void Click(GameObject target)
        {
            PointerEventData data = Pointer(target);
            Send<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            Send<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            Send<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
        }

        private static void TypeText(GameObject target, string text)
        {
            TMP_InputField field = target.GetComponent<TMP_InputField>() ?? throw new ArgumentException("no input field at " + PathOf(target.transform));
            field.text = text;
            field.onEndEdit?.Invoke(text);
        }

        private static void Drag(GameObject from, GameObject to)
        {
            PointerEventData data = Pointer(from);
            data.pointerDrag = from;
            Send<IBeginDragHandler>(from, data, (h, d) => h.OnBeginDrag(d));
            data.pointerEnter = to;
            Send<IDragHandler>(from, data, (h, d) => h.OnDrag(d));
            Send<IDropHandler>(to, data, (h, d) => h.OnDrop(d));
            Send<IEndDragHandler>(from, data, (h, d) => h.OnEndDrag(d));
        }
    }
}
