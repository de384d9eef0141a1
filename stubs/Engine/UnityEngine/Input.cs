// Stand-in for Unity's Input and Cursor: no devices; the host plays the mouse and keyboard through EnginePlayer.SetPointer / SetKey.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float radius { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude => Quaternion.identity;
        public Vector3 gravity => new Vector3(0f, -1f, 0f);
        public Vector3 rotationRate => Vector3.zero;
    }

    public static class Input
    {
        private static readonly Gyroscope gyroscope = new Gyroscope();
        internal static Vector3 pointer = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldLastFrame = new HashSet<KeyCode>();

        /// <summary>Called at the end of each frame: what is held now is compared with it in the next frame.</summary>
        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
        }

        public static Vector3 mousePosition => pointer;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool mousePresent => false;
        /// <summary>
        /// Always false in this stub, even while keys are in the held set; Unity reports true while
        /// any key or mouse button is held.
        /// </summary>
        public static bool anyKey => false;
        public static bool anyKeyDown => false;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Gyroscope gyro => gyroscope;
        public static Vector3 acceleration => Vector3.zero;
        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "No touches.");
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldLastFrame.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldLastFrame.Contains(key);
        /// <summary>
        /// Key names are ignored here and always give false, unlike Unity, which looks the name up
        /// as a key.
        /// </summary>
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(string name) => false;
        public static bool GetKeyUp(string name) => false;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool GetButton(string name) => false;
        public static bool GetButtonDown(string name) => false;
        public static bool GetButtonUp(string name) => false;
        /// <summary>
        /// Always 0 in this stub; Unity reads the named axis from its input settings.
        /// </summary>
        public static float GetAxis(string name) => 0f;
        public static float GetAxisRaw(string name) => 0f;
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
