// Stand-in for Unity's ScriptableObject, TextAsset, Resources and JsonUtility: assets are JSON files (keys = serialized field names) under a Resources folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)SerializedFields.NewInstance(type);
            AssetJson.FillDefaults(so);
            so.Created();
            return so;
        }
        /// <summary>
        /// A class name that matches no loaded ScriptableObject type throws from First here,
        /// whereas Unity logs an error and returns null.
        /// </summary>
        public static ScriptableObject CreateInstance(string className) => CreateInstance(ScriptType(className, typeof(ScriptableObject)));

        /// <summary>The loaded class of that name that is a baseType.</summary>
        internal static Type ScriptType(string className, Type baseType) => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == className && baseType.IsAssignableFrom(t));
        public void SetDirty() { }

        internal void Created()
        {
            Messages.Send(this, "Awake");
            Messages.Send(this, "OnEnable");
        }
        internal override void DestroyNow()
        {
            if (!this) return;
            Messages.Send(this, "OnDisable");
            Messages.Send(this, "OnDestroy");
            base.DestroyNow();
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => (byte[])data.Clone();
        public override string ToString() => text;
    }

    public static class Resources
    {
        private static string folder;
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        private static readonly Dictionary<Type, Object> byType = new Dictionary<Type, Object>();

        /// <summary>The Resources folder; default: the nearest folder named Resources walking up from the current directory, then from the program's folder.</summary>
        public static string Folder
        {
            get => folder ??= FindFolder(Directory.GetCurrentDirectory()) ?? FindFolder(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Resources");
            set { folder = value; loaded.Clear(); byType.Clear(); }
        }

        private static string FindFolder(string start)
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
            return null;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>The asset at path (cached: the same object each time). A data file makes a ScriptableObject or TextAsset;
        /// without one, a ScriptableObject is null and a GameObject, Sprite, Texture, Material or AudioClip is a blank one.</summary>
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out Object cached) && cached) return cached;
            Object asset = Read(path, type);
            if (asset) { asset.name = Path.GetFileName(path); loaded[(path, type)] = asset; }
            return asset;
        }

        /// <summary>For an unfilled field: the data asset named after the type anywhere under the folder, else one blank instance per type.</summary>
        internal static Object AssetOfType(Type type)
        {
            if (byType.TryGetValue(type, out Object cached) && cached) return cached;
            string file = Files("", true).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == type.Name && f.EndsWith(".json"));
            Object asset = file != null ? Load(AssetPath(file), type) : ScriptableObject.CreateInstance(type);
            if (file == null) asset.name = type.Name;
            return byType[type] = asset;
        }

        private static string AssetPath(string file) => Path.ChangeExtension(Path.GetRelativePath(Folder, file), null).Replace('\\', '/');

        private static Object Read(string path, Type type)
        {
            string file = Files(Path.GetDirectoryName(path) ?? "", false).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null && !file.EndsWith(".json")))
                return file == null ? null : new TextAsset(File.ReadAllBytes(file));
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null) { Debug.LogWarning($"Resources: no data file for {type.Name} '{path}' in {Folder}"); return null; }
                try { return AssetJson.ReadAsset(type, File.ReadAllText(file), Path.GetFileName(path)); }
                catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException || e is ArgumentException)
                {
                    Debug.LogError($"Resources: cannot read {file}: {e.Message}");
                    return null;
                }
            }
            if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(Path.GetFileName(path), true, false) { isAsset = true };
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(4, 4);
            if (type == typeof(Material)) return new Material(Shader.Find("Standard"));
            if (typeof(Component).IsAssignableFrom(type)) return Load<GameObject>(path).GetComponent(type);
            if (!type.IsAbstract && !typeof(Component).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null) return (Object)Activator.CreateInstance(type);
            return null;
        }

        private static IEnumerable<string> Files(string relativeDir, bool recursive)
        {
            string dir = Path.Combine(Folder, relativeDir);
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type) =>
            Files(path, true).Select(AssetPath)
                .Distinct().Select(p => Load(p, type)).Where(o => o).ToArray();

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Find(typeof(T), true, true).Concat(loaded.Values.Where(o => o && o is T)).Cast<T>().Distinct().ToArray();
        /// <summary>
        /// Starts no unloading, while Unity frees assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        /// <summary>
        /// Does nothing: the asset stays in the Load cache and the same object comes back, where
        /// Unity frees it.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }

    /// <summary>Reads JSON objects (keys = serialized field names) into serialized fields, and writes them back.</summary>
    internal static class AssetJson
    {
        public static Object ReadAsset(Type type, string json, string name = "")
        {
            ScriptableObject asset;
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                // Like an asset's script reference: "script" names the concrete class of an abstract field type.
                if (doc.RootElement.TryGetProperty("script", out JsonElement script))
                    type = ScriptableObject.ScriptType(script.GetString(), type);
                asset = (ScriptableObject)SerializedFields.NewInstance(type);
                asset.name = name;
                Populate(asset, doc.RootElement, 0);
            }
            FillDefaults(asset);
            asset.Created();
            return asset;
        }

        public static void Populate(object target, JsonElement json, int depth)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
            {
                JsonElement value;
                bool found = json.TryGetProperty(f.Name, out value);
                foreach (FormerlySerializedAsAttribute old in f.GetCustomAttributes<FormerlySerializedAsAttribute>())
                    found = found || json.TryGetProperty(old.oldName, out value);
                if (found) f.SetValue(target, Convert(value, f.FieldType, depth));
            }
        }

        public static object Convert(JsonElement v, Type t, int depth)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetInt32() != 0);
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                object[] items = v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().Select(x => Convert(x, e, depth)).ToArray() : new object[0];
                IList list = t.IsArray ? Array.CreateInstance(e, items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++)
                    if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                // A string is taken as a Resources path and loaded, while Unity's JsonUtility
                // reads object references by instanceID instead.
                if (v.ValueKind == JsonValueKind.String) return Resources.Load(v.GetString(), t);
                if (v.ValueKind == JsonValueKind.Object && typeof(ScriptableObject).IsAssignableFrom(t)) return ReadAsset(t, v.GetRawText());
                return null;
            }
            if (depth > 10) return null;
            object obj = SerializedFields.NewInstance(t);
            Populate(obj, v, depth + 1);
            if (!t.IsValueType) FillDefaults(obj, depth + 1);
            return obj;
        }

        /// <summary>As the engine's deserializer does: serialized strings, lists, arrays and serializable classes left null become empty ones.</summary>
        public static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(target) != null) continue;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (depth < 7)
                {
                    object obj = SerializedFields.NewInstance(t);
                    FillDefaults(obj, depth + 1);
                    f.SetValue(target, obj);
                }
            }
        }

        public static void Write(Utf8JsonWriter w, object value, int depth = 0)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum e: w.WriteNumberValue(System.Convert.ToInt64(e)); return;
                case IConvertible c when value.GetType().IsPrimitive: w.WriteRawValue(System.Convert.ToString(c, System.Globalization.CultureInfo.InvariantCulture)); return;
                // Writes a Unity object as its name string, or null, whereas Unity's JsonUtility
                // writes an object holding its instanceID.
                case Object o: w.WriteStringValue(o ? o.name : null); return;
                case IList list:
                    w.WriteStartArray();
                    foreach (object x in list) Write(w, x, depth + 1);
                    w.WriteEndArray();
                    return;
            }
            w.WriteStartObject();
            if (depth < 10)
                foreach (FieldInfo f in SerializedFields.Of(value.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(value), depth + 1);
                }
            w.WriteEndObject();
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using JsonDocument doc = JsonDocument.Parse(json);
            // A top-level array or primitive is converted here too, while Unity's JsonUtility
            // handles only classes and structs.
            return AssetJson.Convert(doc.RootElement, type, 0);
        }
        public static void FromJsonOverwrite(string json, object target)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            AssetJson.Populate(target, doc.RootElement, 0);
        }
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint })) AssetJson.Write(w, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }
}
