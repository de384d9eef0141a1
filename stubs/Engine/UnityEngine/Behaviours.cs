// Stand-in for Unity's Behaviour and MonoBehaviour: enabling, the life-cycle messages (called by reflection), Invoke, coroutines.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        /// <summary>True between the OnEnable and the OnDisable the engine sent.</summary>
        internal bool enabledCalled;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Lifecycle.Refresh(this);
            }
        }
        public bool isActiveAndEnabled => enabledCalled && this;

        internal override void CopyEngineState(Component source) => m_Enabled = ((Behaviour)source).m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started, startQueued;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Invocation> invocations = new List<Invocation>();

        public bool useGUILayout { get; set; } = true;
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
            return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Runs(routine)) c.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            // Matches on the name each Coroutine takes from its enumerator's type, so this stub
            // also stops coroutines started with an IEnumerator, nested ones included; Unity's
            // string overload stops only coroutines that were started by method name.
            foreach (Coroutine c in coroutines.ToArray())
                if (c.methodName == methodName) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time) => invocations.Add(new Invocation(methodName, Time.time + time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invocations.Add(new Invocation(methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => invocations.Clear();
        public void CancelInvoke(string methodName) => invocations.RemoveAll(i => i.method == methodName);
        public bool IsInvoking() => invocations.Count > 0;
        public bool IsInvoking(string methodName) => invocations.Any(i => i.method == methodName);

        internal void RunInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.due > Time.time || !this) continue;
                if (i.repeat > 0f) i.due += i.repeat;
                else invocations.Remove(i);
                // A method that is not found is skipped silently here, whereas Unity logs an error
                // that the Invoke couldn't be called.
                Messages.Send(this, i.method);
            }
        }

        internal sealed class Invocation
        {
            public readonly string method;
            public float due;
            public readonly float repeat;
            public Invocation(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
        }
    }

    /// <summary>Finds and calls the engine messages (Awake, Start, Update, ...) of any visibility declared in a script or its bases.</summary>
    internal static class Messages
    {
        private static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> cache = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        public static MethodInfo Find(Type type, string name, int parameters = 0) => cache.GetOrAdd((type, name, parameters), k =>
        {
            for (Type t = k.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == k.Item2 && m.GetParameters().Length == k.Item3 && !m.ContainsGenericParameters) return m;
            return null;
        });

        public static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        /// <summary>Calls the message if the script has it; an exception is logged, as the engine does, and does not stop the caller.</summary>
        public static object Send(object target, string name, object arg = null)
        {
            MethodInfo m = (arg != null ? Find(target.GetType(), name, 1) : null) ?? Find(target.GetType(), name);
            if (m == null) return null;
            return Call(m, target, m.GetParameters().Length == 1 ? new[] { arg } : null);
        }

        public static object Call(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }

    /// <summary>Sends Awake, OnEnable and OnDisable as objects and behaviours become active or inactive.</summary>
    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();

        public static void Refresh(GameObject go)
        {
            if (!go || go.building) return;
            foreach (Component c in go.components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child) Refresh(child.gameObject);
        }

        public static void Refresh(Component c)
        {
            if (!c || c.gameObject.building) return;
            if (!c.awoken && c.gameObject.activeInHierarchy)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Messages.Send(c, "Awake");
            }
            if (!(c is Behaviour b) || !b) return;
            bool want = b.enabled && b.gameObject.activeInHierarchy;
            if (want && !b.enabledCalled)
            {
                b.enabledCalled = true;
                if (b is MonoBehaviour mb)
                {
                    if (!mb.started && !mb.startQueued)
                    {
                        mb.startQueued = true;
                        PendingStart.Add(mb);
                    }
                    Messages.Send(mb, "OnEnable");
                }
            }
            else if (!want && b.enabledCalled)
            {
                b.enabledCalled = false;
                if (b is MonoBehaviour mb) Messages.Send(mb, "OnDisable");
            }
            if (b is MonoBehaviour m && m.coroutines.Count > 0 && !m.gameObject.activeInHierarchy) m.StopAllCoroutines();
        }

        /// <summary>Start for the behaviours enabled since the last call.</summary>
        public static void RunStarts()
        {
            while (PendingStart.Count > 0)
            {
                MonoBehaviour[] batch = PendingStart.ToArray();
                PendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (!mb) continue;
                    if (!mb.isActiveAndEnabled) { PendingStart.Add(mb); continue; }
                    mb.started = true;
                    if (Messages.Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
                if (batch.All(b => !b || !b.started)) break;
            }
        }
    }
}
