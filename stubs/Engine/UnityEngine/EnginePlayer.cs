// Stand-in for Unity's player loop: the public runtime API a host program drives (frames, scene roots, start-up methods), and Time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Plays the part of the Unity player: a host calls <see cref="RunInitializeOnLoadMethods"/> once, then <see cref="RunFrame"/> repeatedly.</summary>
    public static class EnginePlayer
    {
        private static readonly List<(Object target, float due)> destroyQueue = new List<(Object, float)>();
        private static readonly List<(Func<bool> done, Action then)> waits = new List<(Func<bool>, Action)>();

        /// <summary>The root GameObjects of the scene (not prefab-like placeholders), in creation order.</summary>
        public static List<GameObject> RootGameObjects => GameObject.Live.Where(g => g && !g.building && !g.isAsset && g.transform.parent is null).ToList();

        /// <summary>The folder holding the data files Resources.Load reads (a folder named Resources).</summary>
        public static string ResourcesFolder { get => Resources.Folder; set => Resources.Folder = value; }

        /// <summary>What Debug.isDebugBuild answers (a release player: false).</summary>
        public static bool DebugBuild { get; set; }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Calls the [RuntimeInitializeOnLoadMethod] static methods of the assembly: BeforeSceneLoad ones, then the others.</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            var methods = new List<(MethodInfo m, RuntimeInitializeLoadType when)>();
            foreach (Type t in assembly.GetTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is RuntimeInitializeOnLoadMethodAttribute a && !m.ContainsGenericParameters)
                        methods.Add((m, a.loadType));
            foreach (var (m, _) in methods.OrderBy(x => x.when == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1))
                Messages.Call(m, null, null);
        }

        /// <summary>One frame: Start, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, then the due Destroy calls.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (var wait in waits.Where(w => w.done()).ToArray())
            {
                waits.Remove(wait);
                wait.then();
            }
            Lifecycle.RunStarts();
            Send("Update");
            foreach (MonoBehaviour mb in Lifecycle.Behaviours.ToArray())
                if (mb.invocations.Count > 0 && mb.isActiveAndEnabled) mb.RunInvocations();
            RunCoroutines(false);
            Send("LateUpdate");
            RunCoroutines(true);
            foreach (var entry in destroyQueue.Where(e => e.due <= Time.time).ToArray())
            {
                destroyQueue.Remove(entry);
                if (entry.target) entry.target.DestroyNow();
            }
            Lifecycle.Behaviours.RemoveAll(b => b.isDestroyed);
            GameObject.Live.RemoveAll(g => g.isDestroyed);
            Input.EndFrame();
        }

        /// <summary>Moves the mouse to a screen position (pixels, origin bottom-left) and holds or releases its left button.</summary>
        public static void SetPointer(Vector2 screenPosition, bool pressed)
        {
            Input.pointer = screenPosition;
            SetKey(KeyCode.Mouse0, pressed);
        }

        /// <summary>Holds or releases a key; Input.GetKeyDown/GetKeyUp see the change in the next frame.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.held.Add(key);
            else Input.held.Remove(key);
        }

        /// <summary>Sends a message (e.g. OnApplicationPause with true) to every live behaviour that has it.</summary>
        public static void Broadcast(string message, object argument = null)
        {
            foreach (MonoBehaviour mb in Lifecycle.Behaviours.ToArray())
                if (mb) Messages.Send(mb, message, argument);
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
        public static void Shutdown() => Broadcast("OnApplicationQuit");

        private static void Send(string message)
        {
            foreach (MonoBehaviour mb in Lifecycle.Behaviours.ToArray())
            {
                if (!mb.started || !mb.isActiveAndEnabled) continue;
                MethodInfo m = Messages.Find(mb.GetType(), message);
                if (m != null) Messages.Call(m, mb, null);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Lifecycle.Behaviours.ToArray())
                if (mb.coroutines.Count > 0 && mb)
                    foreach (Coroutine c in mb.coroutines.ToArray())
                        if (c.Ready(endOfFrame)) c.Step();
        }

        /// <summary>Calls <paramref name="then"/> at the start of the first frame when <paramref name="done"/> (polled there) is true.</summary>
        internal static void WhenDone(Func<bool> done, Action then) => waits.Add((done, then));

        internal static void QueueDestroy(Object target, float delay) => destroyQueue.Add((target, Time.time + delay));
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime => deltaTime;
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time;
        public static float fixedTime => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }
}
