// Stand-in for UnityEngine.UI.Mask and RectMask2D: masking components with their settings; nothing
// is clipped.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, ICanvasRaycastFilter
    {
        [SerializeField] bool m_ShowMaskGraphic = true;

        protected Mask() { }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// Only stored; Unity's setter also marks the graphic's material dirty.
        /// </summary>
        public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
        public Graphic graphic { get { return GetComponent<Graphic>(); } }

        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour, ICanvasRaycastFilter
    {
        protected RectMask2D() { }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// The mask's local rect, where Unity gives it in canvas space.
        /// </summary>
        public Rect canvasRect { get { return rectTransform != null ? rectTransform.rect : new Rect(); } }
        public Vector4 padding { get; set; }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
        public void PerformClipping() { }
    }
}
