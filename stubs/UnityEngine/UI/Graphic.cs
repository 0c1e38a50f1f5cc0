// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: the base of the drawn UI elements. It
// keeps colour and material; cross-fades set the CanvasRenderer's colour at once; the dirty calls
// only mark layout for rebuild.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;
        [NonSerialized] RectTransform m_RectTransform;
        [NonSerialized] CanvasRenderer m_CanvasRenderer;

        // Not marked [SerializeField]: a scene leaves it unset (the default material), so the
        // player's inspector fill must not make one; Instantiate still copies it.
        protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        protected Graphic() { }

        // One shared material for the graphics that have none, as Unity's "Default UI Material".
        public static Material defaultGraphicMaterial
        {
            get { return s_DefaultUI != null ? s_DefaultUI : (s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); }
            set { s_DefaultUI = value; }
        }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); } }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return null; } }
        public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        /// <summary>
        /// Fixed at -1 here; Unity returns the CanvasRenderer's absoluteDepth.
        /// </summary>
        public int depth { get { return -1; } }

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null) m_RectTransform = transform as RectTransform ?? GetComponent<RectTransform>();
                return m_RectTransform;
            }
        }

        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { if (rectTransform != null) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        /// <summary>
        /// Checks only this graphic's enabled state and raycastTarget, unlike Unity, whose
        /// Graphic.Raycast also asks ICanvasRaycastFilter components and CanvasGroups on the object
        /// and its parents.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled && raycastTarget; }

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
        protected override void OnDisable() { SetLayoutDirty(); base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { SetVerticesDirty(); }

        // Unity tweens the CanvasRenderer colour over the duration; the stand-in sets it at once.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            var c = canvasRenderer.GetColor();
            if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
            if (useAlpha) c.a = targetColor.a;
            canvasRenderer.SetColor(c);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { CrossFadeColor(Color.white * alpha, duration, ignoreTimeScale, true, false); }

        /// <summary>
        /// These register calls store nothing, so no callback is ever invoked; Unity keeps the
        /// actions and calls them when the graphic is marked dirty.
        /// </summary>
        public void RegisterDirtyLayoutCallback(UnityAction action) { }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { }
        public void RegisterDirtyVerticesCallback(UnityAction action) { }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { }
        public void RegisterDirtyMaterialCallback(UnityAction action) { }
        public void UnregisterDirtyMaterialCallback(UnityAction action) { }
    }

    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public abstract class MaskableGraphic : Graphic
    {
        [Serializable] public class CullStateChangedEvent : UnityEvent<bool> { }

        [SerializeField] bool m_Maskable = true;
        [SerializeField] CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();

        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
        public bool isMaskingGraphic { get; set; }
        public CullStateChangedEvent onCullStateChanged { get { return m_OnCullStateChanged; } set { m_OnCullStateChanged = value; } }

        public virtual void RecalculateClipping() { }
        public virtual void RecalculateMasking() { }
        /// <summary>
        /// Empty here, so canvasRenderer.cull never changes and onCullStateChanged is never
        /// invoked; Unity sets the cull state and raises the event when it changes.
        /// </summary>
        public virtual void Cull(Rect clipRect, bool validRect) { }
        public virtual void SetClipRect(Rect clipRect, bool validRect) { }
    }
}
