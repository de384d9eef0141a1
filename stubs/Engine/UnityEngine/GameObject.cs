// Stand-in for Unity's GameObject and Component: the component list, activation, tags, component look-ups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        /// <summary>Every GameObject in creation order (destroyed ones are dropped at the end of each frame).</summary>
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        /// <summary>True while Instantiate assembles the copy: no life cycle yet.</summary>
        internal bool building;
        /// <summary>A prefab-like object outside the scene: never active in the hierarchy, but its copies are.</summary>
        internal bool isAsset;
        private bool activeValue;
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, Type[]> required = new System.Collections.Concurrent.ConcurrentDictionary<Type, Type[]>();

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true, false) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool activeSelf, bool building)
        {
            this.name = name;
            activeValue = activeSelf;
            this.building = building;
            // Each object gets a RectTransform here, while Unity gives a plain Transform.
            transform = new RectTransform();
            Attach(transform);
            Live.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any value is kept here; Unity only allows layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Always the active scene here; Unity answers the scene the object belongs to.
        /// </summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();
        public bool activeSelf => activeValue;
        [Obsolete("Use activeSelf, activeInHierarchy or SetActive.")] public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy => activeValue && !isAsset && !isDestroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeValue == value) return;
            activeValue = value;
            Lifecycle.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Lifecycle.Behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            if (type.IsAbstract || type.IsInterface)
            {
                Debug.LogError($"Cannot add component of abstract type {type.Name} to {name}");
                return null;
            }
            foreach (Type req in required.GetOrAdd(type, t => t.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>()
                         .SelectMany(r => new[] { r.m_Type0, r.m_Type1, r.m_Type2 }).Where(x => x != null).ToArray()))
                if (GetComponent(req) == null) AddComponent(req);
            var c = (Component)SerializedFields.NewInstance(type);
            Attach(c);
            Placeholders.Fill(c);
            Lifecycle.Refresh(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => c && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => c && c is T).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => components.Where(c => c && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)InParent(typeof(T), includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type, bool includeInactive = false) => InParent(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInParent<T>(includeInactive)); }

        private IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in GetComponents(type)) yield return c;
            foreach (Transform child in transform.children.ToArray())
                if (child)
                    foreach (Component c in child.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        private IEnumerable<Component> InParent(Type type, bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.GetComponents(type)) yield return c;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options are ignored: no error is logged when no behaviour has the method, which
            // Unity does for RequireReceiver.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) Messages.Send(c, methodName, value);
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // As in SendMessage, the options are ignored here and a missing receiver logs nothing.
            foreach (MonoBehaviour c in InChildren(typeof(MonoBehaviour), false).ToArray()) Messages.Send(c, methodName, parameter);
        }

        /// <summary>Finds an active GameObject by name, or by a path of names from a root ("A/B/C").</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/', 2);
                foreach (GameObject root in EnginePlayer.RootGameObjects)
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                        if (t && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Live.FirstOrDefault(g => g && g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null here (an empty array below), unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Live.FirstOrDefault(g => g && g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(g => g && g.tag == tag && g.activeInHierarchy).ToArray();

        internal override void DestroyNow()
        {
            if (isDestroyed) return;
            transform.SetParentRaw(null);
            DestroyTree();
        }

        private void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
                if (child) child.gameObject.DestroyTree();
            foreach (Component c in components.ToArray().Reverse())
                if (c is not Transform) c.DestroyNow();
            transform.isDestroyed = true;
            isDestroyed = true;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool placeholdersFilled;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name { get => gameObject?.name ?? base.name; set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => gameObject.GetComponents(results);
        public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObject.GetComponentsInChildren(includeInactive, results);
        public void GetComponentsInChildren<T>(List<T> results) => gameObject.GetComponentsInChildren(results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => gameObject.GetComponentInParent(type, includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) => gameObject.GetComponentsInParent(includeInactive, results);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(methodName, parameter, options);

        /// <summary>Copies engine-held (non-field) state in Instantiate.</summary>
        internal virtual void CopyEngineState(Component source) { }

        internal override void DestroyNow()
        {
            if (isDestroyed) return;
            if (this is Transform)
            {
                Debug.LogError($"Can't destroy the Transform of '{name}'; destroy its GameObject instead.");
                return;
            }
            if (this is Behaviour b && b.enabledCalled)
            {
                b.enabledCalled = false;
                Messages.Send(this, "OnDisable");
            }
            if (this is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (awoken) Messages.Send(this, "OnDestroy");
                Lifecycle.Behaviours.Remove(mb);
            }
            isDestroyed = true;
            gameObject?.components.Remove(this);
        }
    }
}
