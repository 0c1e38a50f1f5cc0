// Stand-in for UnityEngine.UI.AspectRatioFitter: keeps its RectTransform at aspectRatio (width over
// height), by width, by height, or fitted inside or around the parent.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

        [SerializeField] AspectMode m_AspectMode = AspectMode.None;
        [SerializeField] float m_AspectRatio = 1;

        protected AspectRatioFitter() { }

        public AspectMode aspectMode { get { return m_AspectMode; } set { if (m_AspectMode == value) return; m_AspectMode = value; SetDirty(); } }
        public float aspectRatio { get { return m_AspectRatio; } set { if (m_AspectRatio == value) return; m_AspectRatio = value; SetDirty(); } }
        RectTransform rectTransform { get { return transform as RectTransform; } }

        protected override void OnEnable() { base.OnEnable(); LayoutRebuilder.Track(this); SetDirty(); }
        protected override void OnDisable() { LayoutRebuilder.Untrack(this); LayoutRebuilder.MarkLayoutForRebuild(rectTransform); base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { UpdateRect(); }
        protected override void OnTransformParentChanged() { base.OnTransformParentChanged(); SetDirty(); }

        void UpdateRect()
        {
            var rt = rectTransform;
            if (!IsActive() || rt == null || m_AspectRatio <= 0) return;
            switch (m_AspectMode)
            {
                case AspectMode.HeightControlsWidth: LayoutSizes.SetSizeWithCurrentAnchors(rt, 0, rt.rect.height * m_AspectRatio); break;
                case AspectMode.WidthControlsHeight: LayoutSizes.SetSizeWithCurrentAnchors(rt, 1, rt.rect.width / m_AspectRatio); break;
                case AspectMode.FitInParent:
                case AspectMode.EnvelopeParent:
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.anchoredPosition = Vector2.zero;
                    var sizeDelta = Vector2.zero;
                    var parentSize = LayoutSizes.ParentSize(rt);
                    if ((parentSize.y * m_AspectRatio < parentSize.x) ^ (m_AspectMode == AspectMode.FitInParent))
                        sizeDelta.y = LayoutSizes.SizeDeltaFor(rt, 1, parentSize.x / m_AspectRatio);
                    else
                        sizeDelta.x = LayoutSizes.SizeDeltaFor(rt, 0, parentSize.y * m_AspectRatio);
                    rt.sizeDelta = sizeDelta;
                    break;
            }
        }

        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { UpdateRect(); }

        protected void SetDirty() { UpdateRect(); }
        /// <summary>
        /// Both of these always return true in this stub; Unity reports a fitter on a root canvas
        /// as invalid, and reports FitInParent or EnvelopeParent as an invalid mode when there is
        /// no parent.
        /// </summary>
        public bool IsComponentValidOnObject() { return true; }
        public bool IsAspectModeValid() { return true; }
    }
}
