// Stand-in for UnityEngine.UI.LayoutGroup: the base of the layout groups. It collects the active
// RectTransform children (less those that ignore layout), keeps the totals its subclass computes,
// and places children along an axis from the parent's left or top edge as Unity does.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        [System.NonSerialized] readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;

        protected LayoutGroup() { if (m_Padding == null) m_Padding = new RectOffset(); }

        public RectOffset padding { get { return m_Padding; } set { SetProperty(ref m_Padding, value); } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { SetProperty(ref m_ChildAlignment, value); } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            var rt = rectTransform;
            if (rt == null) return;
            for (int i = 0; i < rt.childCount; i++)
            {
                var rect = rt.GetChild(i) as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                var ignorers = LayoutUtility.All<ILayoutIgnorer>(rect);
                bool take = ignorers.Count == 0;
                foreach (var ig in ignorers) take |= !ig.ignoreLayout;
                if (take) m_RectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        public virtual float minWidth { get { return GetTotalMinSize(0); } }
        public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
        public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
        public virtual float minHeight { get { return GetTotalMinSize(1); } }
        public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
        public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
        public virtual int layoutPriority { get { return 0; } }

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float availableSpace = rectTransform.rect.size[axis];
            float surplusSpace = availableSpace - requiredSpace;
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * GetAlignmentOnAxis(axis);
        }

        protected float GetAlignmentOnAxis(int axis)
        {
            return axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null) return;
            SetInsetAndSize(rect, axis, pos, rect.sizeDelta[axis]);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            SetInsetAndSize(rect, axis, pos, size);
        }

        // RectTransform.SetInsetAndSizeFromParentEdge from the left (axis 0) or top (axis 1) edge.
        static void SetInsetAndSize(RectTransform rect, int axis, float inset, float size)
        {
            float anchor = axis == 1 ? 1f : 0f;
            Vector2 min = rect.anchorMin, max = rect.anchorMax, sizeDelta = rect.sizeDelta, pos = rect.anchoredPosition;
            min[axis] = anchor; max[axis] = anchor; sizeDelta[axis] = size;
            pos[axis] = axis == 1 ? -inset - size * (1 - rect.pivot[axis]) : inset + size * rect.pivot[axis];
            if (rect.anchorMin != min) rect.anchorMin = min;
            if (rect.anchorMax != max) rect.anchorMax = max;
            if (rect.sizeDelta != sizeDelta) rect.sizeDelta = sizeDelta;
            if (rect.anchoredPosition != pos) rect.anchoredPosition = pos;
        }

        bool isRootLayoutGroup
        {
            get
            {
                var parent = transform.parent;
                return parent == null || LayoutUtility.All<ILayoutGroup>(parent).Count == 0;
            }
        }

        /// <summary>
        /// LayoutRebuilder.Track lets each canvas update re-mark this group once its rect size or
        /// set of children changes; Unity's LayoutRebuilder has no such registry.
        /// </summary>
        protected override void OnEnable() { base.OnEnable(); LayoutRebuilder.Track(this); SetDirty(); }
        protected override void OnDisable() { LayoutRebuilder.Untrack(this); LayoutRebuilder.MarkLayoutForRebuild(rectTransform); base.OnDisable(); }
        protected override void OnDidApplyAnimationProperties() { SetDirty(); }
        protected override void OnRectTransformDimensionsChange() { base.OnRectTransformDimensionsChange(); if (isRootLayoutGroup) SetDirty(); }
        protected virtual void OnTransformChildrenChanged() { SetDirty(); }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue))) return;
            currentValue = newValue;
            SetDirty();
        }

        protected void SetDirty()
        {
            // Marks at once even while a layout pass runs; Unity's SetDirty defers the mark with a
            // coroutine when it is called during a layout rebuild.
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }
}
