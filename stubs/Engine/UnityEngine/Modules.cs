// Stand-in for small Unity modules: RectTransformUtility, UnityEngine.Assertions, UnityEngine.AI and UnityEngine.Rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Screen/world/rectangle conversions; a null camera means a screen-space overlay canvas, where world units are screen pixels.</summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            if (cam == null) return true;
            Ray ray = cam.ScreenPointToRay(screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float enter)) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    /// <summary>Assertions that throw <see cref="AssertionException"/> when they fail.</summary>
    public static class Assert
    {
        /// <summary>
        /// Every failed check throws here, while Unity by default logs a failed assertion as an
        /// error and goes on, throwing only when Assert.raiseExceptions is set.
        /// </summary>
        private static void Check(bool ok, string what, string message) { if (!ok) throw new AssertionException(what, message); }
        public static void IsTrue(bool condition, string message = null) => Check(condition, "Value was False", message);
        public static void IsFalse(bool condition, string message = null) => Check(!condition, "Value was True", message);
        public static void IsNull(object value, string message = null) => Check(value == null || (value is Object o && !o), "Value was not Null", message);
        public static void IsNotNull(object value, string message = null) => Check(!(value == null || (value is Object o && !o)), "Value was Null", message);
        public static void AreEqual<T>(T expected, T actual, string message = null) => Check(EqualityComparer<T>.Default.Equals(expected, actual), $"Values are not equal. Expected: {expected} == {actual}", message);
        public static void AreNotEqual<T>(T expected, T actual, string message = null) => Check(!EqualityComparer<T>.Default.Equals(expected, actual), $"Values are equal: {expected}", message);
    }
}

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
    }
}

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Immediate-mode GUI: nothing is drawn (OnGUI is not called by the player stand-in).</summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        /// <summary>
        /// Always false here, so code behind a GUI button never runs; Unity returns true on the
        /// frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
    }

    /// <summary>Java objects exist only on Android; this player has no Java VM, so creating one throws.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) => throw new PlatformNotSupportedException($"No Java VM for {className}.");
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
