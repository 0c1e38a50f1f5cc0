// Stand-in for UnityEngine.UI.ContentSizeFitter: sets its RectTransform's size to its layout min or
// preferred size along each fitted axis, when the layout is rebuilt.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        protected ContentSizeFitter() { }

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { if (m_HorizontalFit == value) return; m_HorizontalFit = value; SetDirty(); } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { if (m_VerticalFit == value) return; m_VerticalFit = value; SetDirty(); } }
        RectTransform rectTransform { get { return transform as RectTransform; } }

        protected override void OnEnable() { base.OnEnable(); LayoutRebuilder.Track(this); SetDirty(); }
        protected override void OnDisable() { LayoutRebuilder.Untrack(this); LayoutRebuilder.MarkLayoutForRebuild(rectTransform); base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { SetDirty(); }

        void HandleSelfFittingAlongAxis(int axis)
        {
            var fitting = axis == 0 ? horizontalFit : verticalFit;
            var rt = rectTransform;
            if (fitting == FitMode.Unconstrained || rt == null) return;
            float size = fitting == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
            // Unity also marks this size as driven through a DrivenRectTransformTracker; this stub
            // only sets sizeDelta.
            LayoutSizes.SetSizeWithCurrentAnchors(rt, axis, size);
        }

        public virtual void SetLayoutHorizontal() { HandleSelfFittingAlongAxis(0); }
        public virtual void SetLayoutVertical() { HandleSelfFittingAlongAxis(1); }

        protected void SetDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
    }

    // RectTransform size helpers the fitters share (RectTransform.SetSizeWithCurrentAnchors).
    static class LayoutSizes
    {
        internal static Vector2 ParentSize(RectTransform rt)
        {
            var parent = rt.parent as RectTransform;
            return parent != null ? parent.rect.size : Vector2.zero;
        }

        internal static float SizeDeltaFor(RectTransform rt, int axis, float size) { return size - ParentSize(rt)[axis] * (rt.anchorMax[axis] - rt.anchorMin[axis]); }

        internal static void SetSizeWithCurrentAnchors(RectTransform rt, int axis, float size)
        {
            var sd = rt.sizeDelta;
            sd[axis] = SizeDeltaFor(rt, axis, size);
            if (sd != rt.sizeDelta) rt.sizeDelta = sd;
        }
    }
}
