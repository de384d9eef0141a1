// Stand-in for Unity's standalone input module with its graphic and physics raycasters (UnityEngine.EventSystems),
// and for the player's hand on the mouse and keys: once a frame the event system reads the mouse from Input and
// sends the pointer events in the engine's order to what lies under the pointer. Nothing is drawn here and the
// placeholders have no layout, so what covers what cannot be seen: only objects that take pointer events are hit
// (no image blocks them), the object the player points at is hit where the pointer rests on it, and what is being
// dragged lets the pointer through.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>The mouse as the event system reads it each frame: its three buttons share the pointer's position and what it hovers.</summary>
    internal sealed class PointerInput
    {
        internal const float DragThreshold = 10f;
        private static readonly KeyCode[] Buttons = { KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.Mouse2 };
        private readonly PointerEventData[] pointers = new PointerEventData[3];
        private readonly bool[] eligibleForClick = new bool[3];
        private Vector2 lastPosition = Input.mousePosition;

        /// <summary>The object the player points at (see <see cref="PlayerInput"/>), and where the pointer was put on it.</summary>
        internal static GameObject aimedAt;
        internal static Vector2? aimedFrom;

        /// <summary>One frame of the module: press or release, then hover (left button), then drag, button by button.</summary>
        public void Process(EventSystem eventSystem)
        {
            Vector2 position = Input.mousePosition;
            Vector2 delta = position - lastPosition;
            lastPosition = position;
            // A still pointer with no button held has nothing new to say.
            if (delta == Vector2.zero && !Buttons.Any(b => Input.GetKey(b) || Input.GetKeyUp(b)))
            {
                return;
            }
            GameObject over = Raycast(position, pointers[0]?.pointerDrag);
            for (int i = 0; i < pointers.Length; i++)
            {
                PointerEventData data = pointers[i] ??= new PointerEventData(eventSystem) { button = (PointerEventData.InputButton)i, pointerId = -1 - i };
                data.position = position;
                data.delta = delta;
                if (Input.GetKeyDown(Buttons[i]))
                {
                    Press(i, over);
                }
                else if (Input.GetKeyUp(Buttons[i]))
                {
                    Release(i, over);
                }
                if (i == 0)
                {
                    Hover(data, over);
                }
                Drag(i);
            }
        }

        private void Press(int button, GameObject over)
        {
            PointerEventData data = pointers[button];
            eligibleForClick[button] = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.pressPosition = data.position;
            data.clickCount = 1;
            if (button == 0)
            {
                Hover(data, over);
            }
            data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(over, data, (h, d) => h.OnPointerDown(d)) ?? HandlerOf<IPointerClickHandler>(over);
            data.pointerDrag = HandlerOf<IDragHandler>(over);
        }

        private void Release(int button, GameObject over)
        {
            PointerEventData data = pointers[button];
            Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
            if (data.pointerPress != null && data.pointerPress == HandlerOf<IPointerClickHandler>(over) && eligibleForClick[button])
            {
                Execute<IPointerClickHandler>(data.pointerPress, data, (h, d) => h.OnPointerClick(d));
            }
            else if (data.pointerDrag != null && data.dragging)
            {
                ExecuteHierarchy<IDropHandler>(over, data, (h, d) => h.OnDrop(d));
            }
            eligibleForClick[button] = false;
            data.pointerPress = null;
            if (data.pointerDrag != null && data.dragging)
            {
                Execute<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag(d));
            }
            data.dragging = false;
            data.pointerDrag = null;
        }

        /// <summary>The drag begins once the pointer has moved past the threshold from where it was pressed; the press then ends for a pressed object other than the dragged one.</summary>
        private void Drag(int button)
        {
            PointerEventData data = pointers[button];
            if (data.pointerDrag == null || data.delta == Vector2.zero)
            {
                return;
            }
            if (!data.dragging && (data.position - data.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                Execute<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag(d));
                data.dragging = true;
            }
            if (!data.dragging)
            {
                return;
            }
            if (data.pointerPress != data.pointerDrag)
            {
                Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
                eligibleForClick[button] = false;
                data.pointerPress = null;
            }
            Execute<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag(d));
        }

        /// <summary>Exit to the objects the pointer left and enter to those it reached, each up to their common parent.</summary>
        private static void Hover(PointerEventData data, GameObject over)
        {
            GameObject old = data.pointerEnter;
            if (old == over)
            {
                return;
            }
            Transform root = CommonRoot(old, over);
            for (Transform t = old != null ? old.transform : null; t != null && t != root; t = t.parent)
            {
                Execute<IPointerExitHandler>(t.gameObject, data, (h, d) => h.OnPointerExit(d));
            }
            data.pointerEnter = over;
            for (Transform t = over != null ? over.transform : null; t != null && t != root; t = t.parent)
            {
                Execute<IPointerEnterHandler>(t.gameObject, data, (h, d) => h.OnPointerEnter(d));
            }
        }

        private static Transform CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null)
            {
                return null;
            }
            for (Transform t = a.transform; t != null; t = t.parent)
            {
                if (b.transform.IsChildOf(t))
                {
                    return t;
                }
            }
            return null;
        }

        private static IEnumerable<T> Handlers<T>(GameObject target) where T : class =>
            target == null ? Enumerable.Empty<T>() : target.GetComponents<Component>().Where(c => c is not Behaviour b || b.isActiveAndEnabled).OfType<T>().ToList();

        private static void Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            foreach (T handler in Handlers<T>(target))
            {
                call(handler, data);
            }
        }

        /// <summary>The object itself or its nearest parent that handles the event.</summary>
        private static GameObject HandlerOf<T>(GameObject target) where T : class
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Any())
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            GameObject handler = HandlerOf<T>(target);
            Execute(handler, data, call);
            return handler;
        }

        /// <summary>
        /// What lies under the pointer: the screen-space UI before the board. Among UI objects the
        /// one pointed at, else the last drawn; among board objects the one pointed at, else the
        /// nearest. What is being dragged lets the pointer through to what lies below it.
        /// </summary>
        private static GameObject Raycast(Vector2 position, GameObject dragged)
        {
            GameObject aimed = aimedAt != null && aimedAt.activeInHierarchy ? aimedAt : null;
            // The object pointed at stays hit while the pointer rests where it was put on it (a hover
            // that moves it, as a card's pop, does not take it from under the pointer).
            bool resting = aimedFrom == position;
            GameObject ui = null, board = null;
            float nearest = float.MaxValue;
            foreach (GameObject root in EnginePlayer.RootGameObjects)
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    if (!t.gameObject.activeInHierarchy || (t.gameObject != aimed && !Handlers<IEventSystemHandler>(t.gameObject).Any()) || (dragged != null && t.IsChildOf(dragged.transform)))
                    {
                        continue;
                    }
                    if (PlayerInput.IsUI(t))
                    {
                        var rect = (RectTransform)t;
                        if (BlocksRaycasts(t) && (RectTransformUtility.RectangleContainsScreenPoint(rect, position, PlayerInput.CameraOf(rect)) || (resting && t.gameObject == aimed)) && ui != aimed)
                        {
                            ui = t.gameObject;
                        }
                    }
                    else if (PlayerInput.Eye is Camera eye)
                    {
                        Vector3 at = eye.WorldToScreenPoint(t.position);
                        float radius = ((Vector2)eye.WorldToScreenPoint(t.position + eye.transform.right * 0.5f) - (Vector2)at).magnitude;
                        float distance = ((Vector2)at - position).magnitude;
                        if (at.z > 0f && (distance <= radius || (resting && t.gameObject == aimed)) && board != aimed && (t.gameObject == aimed || distance < nearest))
                        {
                            board = t.gameObject;
                            nearest = distance;
                        }
                    }
                }
            }
            return ui ?? board;
        }

        private static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.blocksRaycasts)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The player's hand on the mouse and keys, one frame at a time: a gesture moves the pointer
    /// and presses the buttons as a player does, calling <c>frame</c> to run each engine frame, and
    /// the event system sends the events. The object named is the one pointed at.
    /// </summary>
    public static class PlayerInput
    {
        private const int DragSteps = 10;

        /// <summary>Moves the pointer onto the object, presses the button and lets it go: enter, down, up, click.</summary>
        public static void Click(GameObject target, PointerEventData.InputButton button, Action frame)
        {
            KeyCode key = KeyCode.Mouse0 + (int)button;
            PointTo(target, ScreenPosition(target), true, frame);
            EnginePlayer.SetKey(key, true);
            frame();
            EnginePlayer.SetKey(key, false);
            frame();
        }

        /// <summary>
        /// Presses the left button on one object, lifts it and moves the pointer in steps to the other
        /// (named once the press has shown it, as drop boxes show during a drag), holds still there,
        /// and lets go: enter and down, begin-drag, drag steps with the enter and exit of what the
        /// pointer passes over, then up, drop and end-drag; or through points of the screen instead.
        /// </summary>
        public static void Drag(GameObject from, Func<GameObject> to, Action frame, params Vector2[] points)
        {
            PointTo(from, ScreenPosition(from), true, frame);
            EnginePlayer.SetPointer(Input.mousePosition, true);
            frame();
            // The hand lifts what it holds past the drag threshold first, towards where it goes (up
            // while that does not show yet), so that a drag begins even where the placeholders lie
            // on top of each other.
            Vector2 pressed = Input.mousePosition;
            GameObject first = points.Length == 0 ? to() : null;
            Vector2 toward = (points.Length > 0 ? points[0] : first != null ? ScreenPosition(first) : pressed) - pressed;
            Vector2 start = pressed + (toward.magnitude < 1f ? Vector2.up : toward.normalized) * 3f * PointerInput.DragThreshold;
            Vector2? end = null;
            try
            {
                for (int leg = 0; leg < Math.Max(1, points.Length); leg++, start = end.Value)
                {
                    for (int step = 0; step <= DragSteps; step++)
                    {
                        // What goes away during the drag (a drop box, when the card is refused) is still moved to.
                        GameObject target = points.Length == 0 ? to() : null;
                        end = target != null ? ScreenPosition(target) : points.Length > 0 ? points[leg] : end ?? throw new ArgumentException("nothing to drag to");
                        PointTo(target, Vector2.Lerp(start, end.Value, step / (float)DragSteps), step == DragSteps, frame);
                    }
                }
                frame();
            }
            finally
            {
                EnginePlayer.SetPointer(Input.mousePosition, false);
                frame();
            }
        }

        /// <summary>Presses the key for a frame and lets it go.</summary>
        public static void Press(KeyCode key, Action frame)
        {
            EnginePlayer.SetKey(key, true);
            frame();
            EnginePlayer.SetKey(key, false);
            frame();
        }

        /// <summary>Chooses a dropdown's option, by its index or its text, as picking it from the open list does.</summary>
        public static void Choose(GameObject target, string option)
        {
            List<string> options = target.GetComponent<TMP_Dropdown>()?.options.Select(o => o.text).ToList() ?? target.GetComponent<Dropdown>()?.options.Select(o => o.text).ToList() ?? throw new ArgumentException("no dropdown at " + PathOf(target.transform));
            int index = int.TryParse(option, out int number) ? number : options.IndexOf(option);
            Selectable dropdown = target.GetComponent<Selectable>();
            if (index < 0 || index >= options.Count || !dropdown.IsInteractable())
            {
                throw new ArgumentException("no option " + option + " to choose at " + PathOf(target.transform));
            }
            if (dropdown is TMP_Dropdown tmp)
            {
                tmp.value = index;
            }
            else
            {
                ((Dropdown)dropdown).value = index;
            }
        }

        /// <summary>Where the object shows on the screen: a UI object's rectangle centre through its canvas, a board object through the camera.</summary>
        public static Vector2 ScreenPosition(GameObject target)
        {
            Transform t = target.transform;
            if (IsUI(t))
            {
                var rect = (RectTransform)t;
                return RectTransformUtility.WorldToScreenPoint(CameraOf(rect), rect.TransformPoint(rect.rect.center));
            }
            Camera eye = Eye ?? throw new ArgumentException("no camera shows " + PathOf(t));
            return eye.WorldToScreenPoint(t.position);
        }

        /// <summary>The path of names from the root; siblings that share a name have their index among them added (name#1).</summary>
        public static string PathOf(Transform t)
        {
            IEnumerable<Transform> siblings = t.parent == null ? EnginePlayer.RootGameObjects.Select(g => g.transform) : t.parent.Cast<Transform>();
            List<Transform> named = siblings.Where(s => s.name == t.name).ToList();
            string name = named.Count > 1 ? t.name + "#" + named.IndexOf(t) : t.name;
            return t.parent == null ? name : PathOf(t.parent) + "/" + name;
        }

        /// <summary>The first active object at the path; a name without an index stands for any sibling of that name.</summary>
        public static GameObject Find(string path) => Find(EnginePlayer.RootGameObjects.Select(g => g.transform), path.Split('/'), 0);

        private static GameObject Find(IEnumerable<Transform> siblings, string[] names, int depth)
        {
            string name = names[depth];
            int hash = name.LastIndexOf('#');
            int index = hash > 0 && int.TryParse(name.Substring(hash + 1), out int number) ? number : -1;
            List<Transform> candidates = siblings.Where(s => s && s.name == (index >= 0 ? name.Substring(0, hash) : name)).ToList();
            if (index >= 0)
            {
                candidates = candidates.Skip(index).Take(1).ToList();
            }
            foreach (Transform candidate in candidates.Where(c => c.gameObject.activeInHierarchy))
            {
                GameObject found = depth == names.Length - 1 ? candidate.gameObject : Find(candidate.Cast<Transform>(), names, depth + 1);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>The camera that shows the board: the main camera, else the first one outside the canvases (an enabled one first).</summary>
        internal static Camera Eye => Camera.main ?? Camera.allCameras.Where(c => c.GetComponentInParent<Canvas>() == null).OrderBy(c => c.isActiveAndEnabled ? 0 : 1).FirstOrDefault();

        /// <summary>
        /// A UI object lies under a canvas or is (or lies under) a UI component; every object has a
        /// RectTransform here, so only the others are taken for board objects.
        /// </summary>
        public static bool IsUI(Transform t) => t.GetComponentInParent<Canvas>() != null || t.GetComponentInParent<UIBehaviour>() != null;

        /// <summary>The camera a UI object shows through: none on a screen overlay (world units are pixels), as a UI object outside any canvas is taken to be.</summary>
        internal static Camera CameraOf(RectTransform rect)
        {
            Canvas canvas = rect.GetComponentInParent<Canvas>()?.rootCanvas;
            return canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera ?? Eye;
        }

        /// <summary>Moves the pointer towards the object (onto it when <c>on</c>) and runs a frame.</summary>
        private static void PointTo(GameObject target, Vector2 position, bool on, Action frame)
        {
            PointerInput.aimedAt = target;
            PointerInput.aimedFrom = on ? position : null;
            EnginePlayer.SetPointer(position, Input.GetKey(KeyCode.Mouse0));
            frame();
        }
    }
}
