// Stand-in for Unity's UI layout (UnityEngine.UI): layout groups and elements, laid out when LayoutRebuilder is asked to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;

        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchorMinX = 16, AnchorMinY = 32, AnchorMaxX = 64, AnchorMaxY = 128,
        SizeDeltaX = 256, SizeDeltaY = 512, Anchors = AnchorMinX | AnchorMinY | AnchorMaxX | AnchorMaxY
    }

    /// <summary>Marks rect properties as driven by a layout; only the inspector cares, so it records nothing.</summary>
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
    }
}

namespace UnityEngine.UI
{
    /// <summary>What a layout reads from an element: min (kind 0), preferred (1) and flexible (2) size on an axis; negative is unset.</summary>
    internal interface ILayoutSizes
    {
        float Size(int axis, int kind);
    }

    public class LayoutElement : UIBehaviour, ILayoutSizes
    {
        [SerializeField] float m_MinWidth = -1f;
        [SerializeField] float m_PreferredWidth = -1f;

        public float minWidth { get => m_MinWidth; set => m_MinWidth = value; }
        public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }

        float ILayoutSizes.Size(int axis, int kind) => axis == 0 && kind == 0 ? m_MinWidth : axis == 0 && kind == 1 ? m_PreferredWidth : -1f;
    }

    /// <summary>Sizes of a rect as its enabled layout elements and groups give them (the largest set value).</summary>
    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) => Get(rect, axis, 0);
        public static float GetPreferredSize(RectTransform rect, int axis) => Math.Max(GetMinSize(rect, axis), Get(rect, axis, 1));
        public static float GetFlexibleSize(RectTransform rect, int axis) => Get(rect, axis, 2);

        static float Get(RectTransform rect, int axis, int kind)
            => Math.Max(0f, rect.GetComponents<ILayoutSizes>().Where(e => e is Behaviour b && b.isActiveAndEnabled).Select(e => e.Size(axis, kind)).DefaultIfEmpty(0f).Max());
    }

    /// <summary>Lays out a rect's children: first the sizes bottom-up, then the placement top-down, width before height.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }
            LayoutGroup[] groups = layoutRoot.GetComponentsInChildren<LayoutGroup>().Where(g => g.isActiveAndEnabled).ToArray();
            foreach (LayoutGroup g in groups.Reverse()) g.CalculateLayoutInputHorizontal();
            foreach (LayoutGroup g in groups) g.SetLayoutHorizontal();
            foreach (LayoutGroup g in groups.Reverse()) g.CalculateLayoutInputVertical();
            foreach (LayoutGroup g in groups) g.SetLayoutVertical();
        }
    }

    /// <summary>Base of the layout groups: padding, alignment, the laid-out children and the size totals they report.</summary>
    public abstract class LayoutGroup : UIBehaviour, ILayoutSizes
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        [NonSerialized] List<RectTransform> m_RectChildren = new List<RectTransform>();
        protected DrivenRectTransformTracker m_Tracker;
        Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;

        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        protected RectTransform rectTransform => transform as RectTransform;
        protected List<RectTransform> rectChildren => m_RectChildren;

        /// <summary>Collects the active children to lay out.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            foreach (Transform child in rectTransform)
            {
                if (child is RectTransform rect && child.gameObject.activeInHierarchy)
                {
                    m_RectChildren.Add(rect);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis) => m_TotalMinSize[axis];
        protected float GetTotalPreferredSize(int axis) => m_TotalPreferredSize[axis];
        protected float GetTotalFlexibleSize(int axis) => m_TotalFlexibleSize[axis];

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        /// <summary>0, 0.5 or 1: where the children sit in spare room along the axis.</summary>
        protected float GetAlignmentOnAxis(int axis) => (axis == 0 ? (int)m_ChildAlignment % 3 : (int)m_ChildAlignment / 3) * 0.5f;

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float surplus = rectTransform.rect.size[axis] - requiredSpaceWithoutPadding - (axis == 0 ? padding.horizontal : padding.vertical);
            return (axis == 0 ? padding.left : padding.top) + surplus * GetAlignmentOnAxis(axis);
        }

        protected void SetProperty<T>(ref T currentValue, T newValue) => currentValue = newValue;

        float ILayoutSizes.Size(int axis, int kind) => (kind == 0 ? m_TotalMinSize : kind == 1 ? m_TotalPreferredSize : m_TotalFlexibleSize)[axis];
    }

    /// <summary>A grid's settings, stored; nothing reads a computed grid.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }
}
