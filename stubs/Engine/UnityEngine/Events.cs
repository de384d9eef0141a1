// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and persistent ones (set in data: no scenes are written, so a
// persistent call names its target by the object's scene path and the component's class).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Runtime listeners are kept as delegates and run from a snapshot after the persistent calls.
    /// A persistent call looks up its target again on each invoke, by scene path and class name (a
    /// base class name matches too), unlike Unity, which stores a serialized object reference.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    /// <summary>A call set in the editor: a method without arguments of the component of a class on the object at a scene path (inactive objects included).</summary>
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] internal string m_TargetPath = "";
        [SerializeField] internal string m_TargetAssemblyTypeName = "";
        [SerializeField] internal string m_MethodName = "";
        [SerializeField] internal UnityEventCallState m_CallState = UnityEventCallState.RuntimeOnly;

        internal Object Target()
        {
            string[] parts = m_TargetPath.Split('/', 2);
            // The path splits at its first slash: for "Canvas/Panel/Button", each root named
            // Canvas is tried in turn, and the first whose Find("Panel/Button") succeeds is used.
            Transform found = EnginePlayer.RootGameObjects.Where(root => root.name == parts[0]).Select(root => parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform).FirstOrDefault(t => t != null);
            return found == null ? null : found.GetComponents<Component>().FirstOrDefault(c => c && ClassNames(c.GetType()).Contains(m_TargetAssemblyTypeName));
        }

        private static IEnumerable<string> ClassNames(Type type)
        {
            for (; type != null; type = type.BaseType) yield return type.Name;
        }

        internal void Invoke()
        {
            Object target = Target();
            if (m_CallState == UnityEventCallState.Off || !target) return;
            MethodInfo method = target.GetType().GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null) Debug.LogError($"UnityEvent: no method {m_MethodName}() on {m_TargetAssemblyTypeName} at {m_TargetPath}");
            else method.Invoke(target, null);
        }
    }

    [Serializable]
    public class PersistentCallGroup
    {
        [SerializeField] internal List<PersistentCall> m_Calls = new List<PersistentCall>();
    }

    /// <summary>Listener list shared by the UnityEvent arities; invoking calls the persistent calls, then a snapshot of the listeners, so listeners may add or remove listeners.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> listeners = new List<Delegate>();
        [SerializeField] private PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();

        private List<Delegate> Listeners => listeners ??= new List<Delegate>();
        private List<PersistentCall> Calls => (m_PersistentCalls ??= new PersistentCallGroup()).m_Calls ??= new List<PersistentCall>();
        protected void Add(Delegate d) { if (d != null) Listeners.Add(d); }
        /// <summary>
        /// This removes only the most recently added equal delegate, so a listener added twice
        /// still runs once; Unity removes every matching listener.
        /// </summary>
        protected void Remove(Delegate d) { int i = Listeners.LastIndexOf(d); if (i >= 0) Listeners.RemoveAt(i); }
        /// <summary>Runs the persistent calls and gives the listeners to call next.</summary>
        protected Delegate[] Invoking()
        {
            foreach (PersistentCall call in Calls.ToArray()) call.Invoke();
            return Listeners.ToArray();
        }
        public void RemoveAllListeners() => Listeners.Clear();
        public int GetPersistentEventCount() => Calls.Count;
        public string GetPersistentMethodName(int index) => Calls[index].m_MethodName;
        public Object GetPersistentTarget(int index) => Calls[index].Target();
        public void SetPersistentListenerState(int index, UnityEventCallState state) => Calls[index].m_CallState = state;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (Delegate d in Invoking()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (Delegate d in Invoking()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (Delegate d in Invoking()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (Delegate d in Invoking()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2); }
    }
}
