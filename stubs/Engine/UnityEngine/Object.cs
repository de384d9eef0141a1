// Stand-in for Unity's UnityEngine.Object: names, null-when-destroyed, Instantiate (serialized deep copy), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        private static int nextId;
        private readonly int instanceId = System.Threading.Interlocked.Increment(ref nextId);
        private string objectName;
        internal bool isDestroyed;

        /// <summary>
        /// The name stays readable after the object is destroyed, while Unity throws a
        /// MissingReferenceException when a destroyed object is used this way.
        /// </summary>
        public virtual string name { get => objectName ?? ""; set => objectName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;

        public static implicit operator bool(Object o) => o is not null && !o.isDestroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => instanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);

        /// <summary>Destroys the object at the end of the frame (or after <paramref name="t"/> seconds).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) EnginePlayer.QueueDestroy(obj, t);
        }
        /// <summary>
        /// allowDestroyingAssets is ignored, so a prefab or other asset is destroyed too; Unity
        /// refuses to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj) obj.DestroyNow();
        }
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);
        /// <summary>
        /// Does nothing here, while Unity moves the object to a scene that is kept across scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        internal virtual void DestroyNow() => isDestroyed = true;

        internal static bool IsAsset(GameObject go)
        {
            for (Transform t = go.transform; t is not null; t = t.parent)
                if (t.gameObject.isAsset) return true;
            return false;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Find(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Find(type, false).ToArray();
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => Find(type, includeInactive).ToArray();

        internal static IEnumerable<Object> Find(Type type, bool includeInactive, bool includeAssets = false)
        {
            foreach (GameObject go in GameObject.Live.ToArray())
            {
                if (!go || go.building || (!includeInactive && !go.activeInHierarchy) || (!includeAssets && IsAsset(go))) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (c && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    /// <summary>Serialized fields as the engine sees them: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.</summary>
    internal static class SerializedFields
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> cache = new ConcurrentDictionary<Type, FieldInfo[]>();
        private static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object), typeof(ValueType) };

        public static FieldInfo[] Of(Type type) => cache.GetOrAdd(type, t =>
        {
            var list = new List<FieldInfo>();
            for (; t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                        list.Add(f);
            return list.ToArray();
        });

        public static bool IsSerializable(Type t)
        {
            // Jagged arrays and lists of arrays or of lists pass this check through the recursion,
            // though Unity's serializer does not store nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsByRef) return false;
            // Any struct passes here, while Unity serializes a custom struct only when it is
            // marked [Serializable], apart from its own built-in value types.
            if (t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface;
        }

        public static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }

    /// <summary>Instantiate: copies a GameObject hierarchy (or an asset) with its serialized state, remapping inner references.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object copy = (Object)SerializedFields.NewInstance(original.GetType());
                copy.name = original.name + "(Clone)";
                CopyFields(original, copy, map);
                (copy as ScriptableObject)?.Created();
                return copy;
            }
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map);
                    ((Component)pair.Value).CopyEngineState(c);
                }
            Transform t = root.transform;
            if (parent != null) t.SetParent(parent, worldSpace || position.HasValue);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            foreach (Object o in map.Values)
                if (o is Component c && !c.placeholdersFilled) Placeholders.Fill(c);
            foreach (Object o in map.Values)
                if (o is GameObject g) g.building = false;
            Lifecycle.Refresh(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.activeSelf, true) { tag = source.tag, layer = source.layer };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyEngineState(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform || !c) continue;
                var copy = (Component)SerializedFields.NewInstance(c.GetType());
                go.Attach(copy);
                copy.placeholdersFilled = c.placeholdersFilled;
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                if (child) CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        public static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields.Of(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) list.Add(CopyValue(e, map, depth));
                    return list;
            }
            Type t = v.GetType();
            if (t.IsValueType || depth >= 10 || !SerializedFields.IsSerializable(t)) return v;
            object copy = SerializedFields.NewInstance(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }

    /// <summary>Blank placeholders (for fields the game's scripts declare): an unfilled serialized Component/GameObject field gets a child named after the field carrying that
    /// component (a field named *prefab* gets a prefab-like object outside the scene, filled in its copies); an unfilled engine asset field (Sprite, Material,
    /// AudioMixer, AnimationClip, ...) gets a blank asset, and a ScriptableObject field the data asset named after its type (else a blank one). Serialized strings, lists and serializable classes get empty values, as the engine's deserializer gives.</summary>
    public static class Placeholders
    {
        /// <summary>How many levels of placeholders below an object added by code (0 turns them off).</summary>
        public static int MaxDepth = 3;
        [ThreadStatic] private static int depth;

        /// <summary>
        /// Unity leaves an unassigned reference field null, so code that tests such a field for
        /// null finds a placeholder object here instead.
        /// </summary>
        internal static void Fill(Component owner)
        {
            AssetJson.FillDefaults(owner);
            // A prefab-like object is filled in its copies, when Instantiate makes them.
            if (Object.IsAsset(owner.gameObject)) return;
            owner.placeholdersFilled = true;
            foreach (FieldInfo f in SerializedFields.Of(owner.GetType()))
            {
                Type ft = f.FieldType;
                // An abstract engine component (e.g. a layout group) gets a concrete engine kind of it.
                if (ft.IsAbstract && ft.Assembly == typeof(Object).Assembly && typeof(Component).IsAssignableFrom(ft))
                    ft = ft.Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && ft.IsAssignableFrom(t)) ?? ft;
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || !typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract || ft.ContainsGenericParameters) continue;
                if (f.GetValue(owner) is Object existing && existing) continue;
                bool isComponent = typeof(Component).IsAssignableFrom(ft), engineType = ft.Assembly == typeof(Object).Assembly;
                if (typeof(ScriptableObject).IsAssignableFrom(ft))
                {
                    f.SetValue(owner, Resources.AssetOfType(ft));
                    continue;
                }
                if (ft != typeof(GameObject) && !isComponent)
                {
                    if (engineType) f.SetValue(owner, Blank(ft, f.Name));
                    continue;
                }
                // A field named for a prefab holds an asset, but a sub-prefab component lives in the scene.
                bool asset = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 && !ft.Name.EndsWith("SubPrefab", StringComparison.Ordinal);
                if ((depth >= MaxDepth && !asset) || (isComponent && !engineType && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)) continue;
                depth++;
                try
                {
                    var child = new GameObject(f.Name, true, true) { isAsset = asset };
                    if (!asset) child.transform.SetParent(owner.transform, false);
                    child.building = false;
                    Object value = ft == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(ft) ? child.transform : child.AddComponent(ft);
                    f.SetValue(owner, value);
                }
                finally { depth--; }
            }
        }

        private static Object Blank(Type type, string name)
        {
            Object o = type == typeof(Sprite) ? Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f))
                : type == typeof(Material) ? new Material(Shader.Find("Standard"))
                : type == typeof(Shader) ? Shader.Find(name)
                : (Object)SerializedFields.NewInstance(type);
            o.name = name;
            return o;
        }
    }
}
