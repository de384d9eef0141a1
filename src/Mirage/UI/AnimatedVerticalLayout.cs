/*
 * Lays out the child RectTransforms of a UI layout group as a top-to-bottom stack, but hands the
 * final vertical placement to ILayoutAnimation components found on each child. For each axis,
 * Unity's layout system runs the CalculateLayoutInput method before the matching SetLayout method.
 * The CalculateLayoutInput pass sums child sizes, or takes their maximum, into the group's own
 * min, preferred and flexible size. The SetLayout pass reads those totals back to size and place
 * every child. Both passes use isVertical set to true, so axis 1 is the stacking axis and axis 0
 * the cross axis. Horizontal placement is applied at once; vertical placement goes through
 * animators when a child has any.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI
{
    public class AnimatedVerticalLayout : LayoutGroup
    {
        /// <summary>
        /// Gap inserted between consecutive children on the stacking axis only; the cross axis
        /// ignores it.
        /// </summary>
        [SerializeField] protected float m_Spacing = 0;
        public float spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }

        /// <summary>
        /// When set for an axis, every child's flexible size there is raised to at least 1, so
        /// leftover space is shared among all children.
        /// </summary>
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { SetProperty(ref m_ChildForceExpandWidth, value); } }

        [SerializeField] protected bool m_ChildForceExpandHeight = true;

        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { SetProperty(ref m_ChildForceExpandHeight, value); } }

        /// <summary>
        /// When false for an axis, children keep their own sizeDelta there and are only positioned;
        /// when true, their sizes come from LayoutUtility.
        /// </summary>
        [SerializeField] protected bool m_ChildControlWidth = true;
        public bool childControlWidth { get { return m_ChildControlWidth; } set { SetProperty(ref m_ChildControlWidth, value); } }

        [SerializeField] protected bool m_ChildControlHeight = true;
        public bool childControlHeight { get { return m_ChildControlHeight; } set { SetProperty(ref m_ChildControlHeight, value); } }

        public override void CalculateLayoutInputHorizontal()
        {
            // The base call rebuilds rectChildren, which every later pass reads, so it has to run
            // before CalcAlongAxis.
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, true);
        }

        public override void CalculateLayoutInputVertical()
        {
            // Reuses the rectChildren list gathered in the horizontal pass.
            CalcAlongAxis(1, true);
        }

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxis(0, true);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxis(1, true);
        }

        /// <summary>
        /// On the cross axis each total is the largest child plus padding; on the stacking axis
        /// child sizes and spacing are summed. Example on the stacking axis: padding 10, spacing 5
        /// and preferred heights 30 and 40 give 10 + 35 + 45 = 90, and removing the trailing
        /// spacing leaves 85.
        /// </summary>
        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = (axis == 0 ? padding.horizontal : padding.vertical);
            bool controlSize = (axis == 0 ? m_ChildControlWidth : m_ChildControlHeight);
            bool childForceExpandSize = (axis == 0 ? childForceExpandWidth : childForceExpandHeight);

            float totalMin = combinedPadding;
            float totalPreferred = combinedPadding;
            float totalFlexible = 0;

            // True for the cross axis (axis 0 here) and false for the stacking axis.
            bool alongOtherAxis = (isVertical ^ (axis == 1));
            for (int i = 0; i < rectChildren.Count; i++)
            {
                RectTransform child = rectChildren[i];
                GetChildSizes(child, axis, controlSize, childForceExpandSize, out float min, out float preferred, out float flexible);

                if (alongOtherAxis)
                {
                    totalMin = UnityEngine.Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = UnityEngine.Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = UnityEngine.Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + spacing;
                    totalPreferred += preferred + spacing;

                    totalFlexible += flexible;
                }
            }

            // Each child added one spacing after itself, so the last one is removed; with no
            // children nothing is removed, which keeps the totals from dropping below the padding.
            if (!alongOtherAxis && rectChildren.Count > 0)
            {
                totalMin -= spacing;
                totalPreferred -= spacing;
            }

            // Ensures preferred is never below min.
            totalPreferred = UnityEngine.Mathf.Max(totalMin, totalPreferred);
            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        /// <summary>
        /// Reads the totals that CalcAlongAxis stored for this axis, so the matching calculate pass
        /// must already have run.
        /// </summary>
        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            var v = rectTransform.rect.size;
            float size = v[axis];

            bool controlSize = (axis == 0 ? m_ChildControlWidth : m_ChildControlHeight);
            bool childForceExpandSize = (axis == 0 ? childForceExpandWidth : childForceExpandHeight);
            float alignmentOnAxis = GetAlignmentOnAxis(axis);

            bool alongOtherAxis = (isVertical ^ (axis == 1));
            if (alongOtherAxis)
            {
                // Each child gets the inner size clamped between its min and either the full size
                // (if it has any flexible size) or its preferred size, and is then aligned by
                // childAlignment through GetStartOffset.
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                for (int i = 0; i < rectChildren.Count; i++)
                {
                    RectTransform child = rectChildren[i];
                    GetChildSizes(child, axis, controlSize, childForceExpandSize, out float min, out float preferred, out float flexible);

                    float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
                    float startOffset = GetStartOffset(axis, requiredSpace);
                    if (controlSize)
                    {
                        AnimateChildAlongAxis(child, axis, startOffset, requiredSpace, i);
                    }
                    else
                    {
                        // Without size control the child keeps its own size and is shifted inside
                        // its cell by the alignment fraction; for example, cell 100, child 60 and
                        // alignment 0.5 give an offset of 20.
                        float offsetInCell = (requiredSpace - child.sizeDelta[axis]) * alignmentOnAxis;
                        AnimateChildAlongAxis(child, axis, startOffset + offsetInCell, i);
                    }
                }
            }
            else
            {
                // Stacking starts at the top padding; when nothing is flexible and the content is
                // shorter than the group, the whole stack is placed by childAlignment instead.
                float pos = (axis == 0 ? padding.left : padding.top);
                if (GetTotalFlexibleSize(axis) == 0 && GetTotalPreferredSize(axis) < size)
                    pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));

                // Fraction of the way from the total min to the total preferred that the available
                // size reaches. For example, min 50, preferred 90 and size 70 give 0.5, so each
                // child gets the midpoint of its own min and preferred. It stays 0 when min equals
                // preferred, which avoids dividing by zero.
                float minMaxLerp = 0;
                if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
                    minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));

                // Space beyond the preferred total is shared out per unit of flexible size; for
                // example, size 110, preferred 90 and total flexible 2 give 10 extra per unit.
                float scaleFactor = 0;
                if (size > GetTotalPreferredSize(axis) && GetTotalFlexibleSize(axis) > 0)
                    scaleFactor = (size - GetTotalPreferredSize(axis)) / GetTotalFlexibleSize(axis);

                for (int i = 0; i < rectChildren.Count; i++)
                {
                    RectTransform child = rectChildren[i];
                    GetChildSizes(child, axis, controlSize, childForceExpandSize, out float min, out float preferred, out float flexible);

                    float childSize = Mathf.Lerp(min, preferred, minMaxLerp);
                    childSize += flexible * scaleFactor;
                    if (controlSize)
                    {
                        AnimateChildAlongAxis(child, axis, pos, childSize, i);
                    }
                    else
                    {
                        float offsetInCell = (childSize - child.sizeDelta[axis]) * alignmentOnAxis;
                        AnimateChildAlongAxis(child, axis, pos + offsetInCell, i);
                    }
                    // Positions are insets from the top edge, so each child starts one size plus
                    // one spacing below the previous one.
                    pos += childSize + spacing;
                }
            }
        }

        /// <summary>
        /// Without size control, the current sizeDelta stands for both min and preferred and
        /// flexible is 0; force-expand can still raise flexible to 1 afterwards.
        /// </summary>
        private void GetChildSizes(RectTransform child, int axis, bool controlSize, bool childForceExpand,
            out float min, out float preferred, out float flexible)
        {
            if (!controlSize)
            {
                min = child.sizeDelta[axis];
                preferred = min;
                flexible = 0;
            }
            else
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }

            if (childForceExpand)
                flexible = Mathf.Max(flexible, 1);
        }

        /// <summary>
        /// Computes the child's target anchors, position and size with
        /// SetInsetAndSizeFromParentEdge and registers them as driven in the tracker. On the cross
        /// axis, or when the child has no ILayoutAnimation, that target stays applied. Otherwise
        /// the old anchoredPosition and sizeDelta are put back, and each animator receives the
        /// target together with the child's index.
        /// </summary>
        protected void AnimateChildAlongAxis(RectTransform rect, int axis, float pos, float size, int childIndex)
        {
            if (rect == null)
                return;

            m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors | (axis == 0 ? (DrivenTransformProperties.AnchoredPositionX | DrivenTransformProperties.SizeDeltaX) : (DrivenTransformProperties.AnchoredPositionY | DrivenTransformProperties.SizeDeltaY)));

            Vector2 previousPosition = rect.anchoredPosition;
            Vector2 previousSizeDelta = rect.sizeDelta;
            // Set position/size
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);

            var animators = rect.GetComponents<ILayoutAnimation>();
            if (animators.Length == 0 || axis == 0) { return; }

            Vector2 animatorMoveToPosition = rect.anchoredPosition;
            Vector2 animatorMoveToSizeDelta = rect.sizeDelta;

            // After this restore, only the animators move the child; an animator that sets neither
            // value leaves the child where it was.
            rect.anchoredPosition = previousPosition;
            rect.sizeDelta = previousSizeDelta;

            foreach (var animator in animators)
            {
                animator.Animate(rect, animatorMoveToPosition, animatorMoveToSizeDelta, childIndex);
            }
        }

        /// <summary>
        /// Same as the overload above, but it only positions the child. It passes the current
        /// sizeDelta as the size so the size is unchanged, and registers only the anchored position
        /// as driven.
        /// </summary>
        protected void AnimateChildAlongAxis(RectTransform rect, int axis, float pos, int childIndex)
        {
            if (rect == null)
                return;

            m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors | (axis == 0 ? DrivenTransformProperties.AnchoredPositionX : DrivenTransformProperties.AnchoredPositionY));

            Vector2 previousPosition = rect.anchoredPosition;
            Vector2 previousSizeDelta = rect.sizeDelta;
            // Set position/size
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, rect.sizeDelta[axis]);

            var animators = rect.GetComponents<ILayoutAnimation>();
            if (animators.Length == 0 || axis == 0) { return; }

            Vector2 animatorMoveToPosition = rect.anchoredPosition;
            Vector2 animatorMoveToSizeDelta = rect.sizeDelta;

            rect.anchoredPosition = previousPosition;
            rect.sizeDelta = previousSizeDelta;

            foreach (var animator in animators)
            {
                animator.Animate(rect, animatorMoveToPosition, animatorMoveToSizeDelta, childIndex);
            }
        }
    }
}
