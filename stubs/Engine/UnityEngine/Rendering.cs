// Stand-in for Unity's rendering types: textures, sprites, materials, shaders, renderers, camera, canvas; nothing is drawn, values are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        [SerializeField] private int m_Width = 1, m_Height = 1;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        internal Texture2D() : this(1, 1) { }
        /// <summary>
        /// This getter makes a new texture on each read, and its pixels are all the default clear
        /// colour. Unity instead returns one shared texture that is white (black for blackTexture).
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        public static Texture2D blackTexture => new Texture2D(4, 4);
        private Color[] Pixels => pixels ??= new Color[width * height];
        /// <summary>
        /// Coordinates outside the texture are always clamped to the edge, whereas Unity clamps or
        /// repeats them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        /// <summary>
        /// Takes an array of any length without checking it against width times height, a check
        /// Unity makes.
        /// </summary>
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        /// <summary>
        /// Only checks that there are bytes: nothing is decoded and width and height stay as they
        /// were, while Unity decodes PNG or JPG data and resizes the texture.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        /// <summary>
        /// Always an empty array, where Unity returns the encoded PNG image.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] private Texture2D m_Texture;
        [SerializeField] private Rect m_Rect = new Rect(0, 0, 1, 1);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private float m_PixelsPerUnit = 100f;
        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public Rect textureRect => m_Rect;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PixelsPerUnit;
        /// <summary>
        /// Always centred on the origin, whereas Unity offsets the centre by the pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f));
        public Vector4 border => Vector4.zero;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : "" };
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        /// <summary>
        /// Makes and keeps a shader for any name, so this never gives null as Unity does for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name }; return s; }
        public static int PropertyToID(string name) => name.GetHashCode();
        public static void SetGlobalVector(string name, Vector4 value) => globals[name] = value;
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static void SetGlobalColor(string name, Color value) => globals[name] = value;
        public static Vector4 GetGlobalVector(string name) => globals.TryGetValue(name, out object v) ? (Vector4)v : default;
        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out object v) ? (float)v : 0f;
    }

    /// <summary>A material: a shader and named properties, kept as set.</summary>
    public class Material : Object
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();
        private HashSet<string> keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; properties = new Dictionary<string, object>(source.properties); keywords = new HashSet<string>(source.keywords); renderQueue = source.renderQueue; }
        internal Material() { }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => Get("_MainTex_ST", Vector2.zero); set => properties["_MainTex_ST"] = value; }
        /// <summary>
        /// True only for a property already set on this material, while Unity asks whether the
        /// shader declares it; the int overload is always true here.
        /// </summary>
        public bool HasProperty(string name) => properties.ContainsKey(name);
        public bool HasProperty(int id) => true;
        private T Get<T>(string name, T fallback) => properties.TryGetValue(name, out object v) && v is T t ? t : fallback;
        private static string Key(int id) => "#" + id;
        public void SetFloat(string name, float value) => properties[name] = value;
        /// <summary>
        /// Values set by ID are keyed apart from the same property set by name, so SetFloat("_X")
        /// is not seen by GetFloat(Shader.PropertyToID("_X")); in Unity both reach one property.
        /// </summary>
        public void SetFloat(int id, float value) => properties[Key(id)] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => Get(Key(id), 0f);
        public void SetInt(string name, int value) => properties[name] = (float)value;
        public int GetInt(string name) => (int)Get(name, 0f);
        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetColor(int id, Color value) => properties[Key(id)] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public Color GetColor(int id) => Get(Key(id), Color.white);
        public void SetVector(string name, Vector4 value) => properties[name] = value;
        public void SetVector(int id, Vector4 value) => properties[Key(id)] = value;
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public Vector4 GetVector(int id) => Get(Key(id), Vector4.zero);
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public void SetTexture(int id, Texture value) => properties[Key(id)] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int id) => Get<Texture>(Key(id), null);
        public void SetTextureOffset(string name, Vector2 value) => properties[name + "_ST"] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void CopyPropertiesFromMaterial(Material m) { properties = new Dictionary<string, object>(m.properties); keywords = new HashSet<string>(m.keywords); }
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out object v) ? (float)v : 0f;
        public Color GetColor(string name) => values.TryGetValue(name, out object v) ? (Color)v : Color.white;
        public void Clear() => values.Clear();
    }

    /// <summary>A renderer: its shared materials; reading <see cref="material"/> gives this renderer its own copy, as the engine does.</summary>
    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[0];
        private bool instanced;
        private MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        /// <summary>
        /// A fixed unit box at the transform's position rather than bounds taken from the mesh or
        /// sprite as in Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.one);
        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => m_Materials = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { m_Materials = new[] { value }; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); instanced = true; }
        }
        private void Instance()
        {
            if (instanced) return;
            instanced = true;
            if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) { name = name } };
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = properties;
        /// <summary>
        /// Leaves dest unchanged and ignores the block given to SetPropertyBlock, whereas Unity
        /// copies the renderer's block into dest.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest) { }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { Array.Copy(points, positions, Math.Min(points.Length, positions.Length)); return points.Length; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool emitting { get; set; } = true;
        public void Clear() { }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public TextAnchor anchor;
    }

    public class MeshFilter : Component { }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>A camera: a perspective or orthographic projection of the world onto the <see cref="Screen"/>.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
        public bool orthographic;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefaultTagged("MainCamera");
        public static Camera current => main;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>();
        /// <summary>
        /// Always from the Screen size, even with a targetTexture set, where Unity uses the
        /// texture's size.
        /// </summary>
        public float aspect => (float)pixelWidth / pixelHeight;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Rect pixelRect => new Rect(0, 0, pixelWidth, pixelHeight);

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 p = transform.InverseTransformPoint(world);
            if (orthographic) return new Vector3(p.x / (orthographicSize * aspect * 2f) + 0.5f, p.y / (orthographicSize * 2f) + 0.5f, p.z);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (p.z == 0f ? 1e-6f : p.z);
            return new Vector3(p.x / (h * aspect * 2f) + 0.5f, p.y / (h * 2f) + 0.5f, p.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
            return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * hh * aspect, (v.y - 0.5f) * 2f * hh, v.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 world) { Vector3 v = WorldToViewportPoint(world); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
        public void Render() { }
    }

    internal static class CameraExtensions
    {
        public static Camera FirstOrDefaultTagged(this Camera[] cameras, string tag)
        {
            foreach (Camera c in cameras) if (c.CompareTag(tag)) return c;
            return null;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float scaleFactor = 1f, planeDistance = 100f;
        public int sortingOrder;
        public bool overrideSorting, pixelPerfect;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public static event Action willRenderCanvases;
        public Canvas rootCanvas { get { Canvas c = this; for (Transform t = transform.parent; t != null; t = t.parent) { Canvas p = t.GetComponent<Canvas>(); if (p) c = p; } return c; } }
        public bool isRootCanvas => rootCanvas == this;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public static void ForceUpdateCanvases() => willRenderCanvases?.Invoke();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }

    public class CanvasRenderer : Component
    {
        private Color color = Color.white;
        private float alpha = 1f;
        public bool cull { get; set; }
        public void SetColor(Color c) => color = c;
        public Color GetColor() => color;
        public void SetAlpha(float a) => alpha = a;
        public float GetAlpha() => alpha;
        public void Clear() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
