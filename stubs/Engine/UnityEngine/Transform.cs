// Stand-in for Unity's Transform and RectTransform: the hierarchy with local values and world values composed from the parents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        protected Transform() { }

        public Vector3 localPosition { get => localPos; set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get => localRot; set { localRot = value; hasChanged = true; } }
        public Vector3 localScale { get => localScl; set { localScl = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public bool hasChanged { get; set; }

        public Vector3 position
        {
            get => parentTransform is null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        /// <summary>
        /// Built from world position, rotation and lossy scale, which equals Unity's matrix only
        /// when no ancestor combines rotation with non-uniform scale; Unity multiplies the parent
        /// matrices and so can keep shear.
        /// </summary>
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parentTransform is not null) t = t.parentTransform; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Lifecycle.Refresh(gameObject);
            (parentTransform as RectTransform)?.ChildrenChanged();
        }
        private static float Div(float a, float b) => b == 0f ? a : a / b;

        internal void SetParentRaw(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public int GetSiblingIndex() => parentTransform is null ? EnginePlayer.RootGameObjects.IndexOf(gameObject) : parentTransform.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, unlike Unity, which reorders root objects within
            // the scene.
            if (parentTransform is null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
            (parentTransform as RectTransform)?.ChildrenChanged();
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray()) c.SetParent(null, true);
        }
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t is not null; t = t.parentTransform)
                if (ReferenceEquals(t, p)) return true;
            return false;
        }

        /// <summary>Finds a child by name, or by a path of names ("A/B").</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = part == ".." ? t.parentTransform : t.children.FirstOrDefault(c => c && c.name == part);
                if (t is null) return null;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTransform is null ? v : parentTransform.TransformPoint(v);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTransform is not null) p = parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
        public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);

        public void SetPositionAndRotation(Vector3 pos, Quaternion rot) { position = pos; rotation = rot; }
        public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? t : TransformDirection(t);
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = localRot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Rotate(Quaternion.AngleAxis(angle, axis).eulerAngles, relativeTo);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        internal override void CopyEngineState(Component source)
        {
            var s = (Transform)source;
            localPos = s.localPos;
            localRot = s.localRot;
            localScl = s.localScl;
        }
    }

    /// <summary>UI rectangle values, kept as plain stored values (anchoredPosition is the local x/y).</summary>
    public class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }
        public enum Axis { Horizontal, Vertical }

        private Vector2 size = new Vector2(100f, 100f), pivotValue = new Vector2(0.5f, 0.5f), anchorMinValue = new Vector2(0.5f, 0.5f), anchorMaxValue = new Vector2(0.5f, 0.5f);

        public static event Action<RectTransform> reapplyDrivenProperties;

        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        /// <summary>
        /// Dimension messages go out only when sizeDelta is set, while Unity also sends them when
        /// anchors or the parent's size change the rect.
        /// </summary>
        public Vector2 sizeDelta { get => size; set { size = value; DimensionsChanged(); } }
        public Vector2 pivot { get => pivotValue; set => pivotValue = value; }
        public Vector2 anchorMin { get => anchorMinValue; set => anchorMinValue = value; }
        public Vector2 anchorMax { get => anchorMaxValue; set => anchorMaxValue = value; }
        public Vector2 offsetMin { get => anchoredPosition - Vector2.Scale(size, pivotValue); set { Vector2 d = value - offsetMin; sizeDelta = size - d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivotValue); } }
        public Vector2 offsetMax { get => anchoredPosition + Vector2.Scale(size, Vector2.one - pivotValue); set { Vector2 d = value - offsetMax; sizeDelta = size + d; anchoredPosition += Vector2.Scale(d, pivotValue); } }
        /// <summary>
        /// Size is sizeDelta alone and anchors never enter, whereas Unity adds the parent's size
        /// times (anchorMax - anchorMin); so for stretched anchors this rect and
        /// offsetMin/offsetMax differ from Unity's. Example: pivot (0.5, 0.5) and size 100x100 give
        /// a rect from -50 to 50 on both axes.
        /// </summary>
        public Rect rect => new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float value) => sizeDelta = axis == Axis.Horizontal ? new Vector2(value, size.y) : new Vector2(size.x, value);
        /// <summary>
        /// Only the size is set: the edge just picks the axis and the inset is ignored, whereas
        /// Unity also moves the anchors to that edge and places the rect inset from it.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float value) => SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, value);
        public void ForceUpdateRectTransforms() { }

        /// <summary>Corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin);
            corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax);
            corners[3] = new Vector3(r.xMax, r.yMin);
        }

        private void DimensionsChanged()
        {
            foreach (Component c in gameObject?.components.ToArray() ?? new Component[0])
                if (c is MonoBehaviour) Messages.Send(c, "OnRectTransformDimensionsChange");
        }

        /// <summary>
        /// Runs only for a RectTransform parent, and SetParent calls it on the new parent only;
        /// Unity sends this message on any Transform whose children change, the old parent
        /// included.
        /// </summary>
        internal void ChildrenChanged()
        {
            foreach (Component c in gameObject?.components.ToArray() ?? new Component[0])
                if (c is MonoBehaviour) Messages.Send(c, "OnTransformChildrenChanged");
        }

        internal override void CopyEngineState(Component source)
        {
            base.CopyEngineState(source);
            if (source is RectTransform s)
            {
                size = s.size;
                pivotValue = s.pivotValue;
                anchorMinValue = s.anchorMinValue;
                anchorMaxValue = s.anchorMaxValue;
            }
        }
    }
}
