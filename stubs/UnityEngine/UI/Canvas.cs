// Stand-in for UnityEngine.Canvas and RenderMode. ForceUpdateCanvases does what Unity does before
// rendering a frame: sizes each screen-space root canvas to the screen (divided by its scaleFactor,
// centred on the screen), runs the pending layout rebuilds, then raises willRenderCanvases.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();
        public static event WillRenderCanvases willRenderCanvases;

        [field: SerializeField] public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        [field: SerializeField] public float scaleFactor { get; set; } = 1f;
        [field: SerializeField] public float referencePixelsPerUnit { get; set; } = 100f;
        [field: SerializeField] public bool pixelPerfect { get; set; }
        [field: SerializeField] public bool overridePixelPerfect { get; set; }
        [field: SerializeField] public float planeDistance { get; set; } = 100f;
        [field: SerializeField] public bool overrideSorting { get; set; }
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public int sortingLayerID { get; set; }
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";
        [field: SerializeField] public int targetDisplay { get; set; }
        /// <summary>
        /// Always 0 in this stub, whereas Unity reports the canvas's actual place in its rendering
        /// order.
        /// </summary>
        public int renderOrder { get { return 0; } }
        [field: SerializeField] public float normalizedSortingGridSize { get; set; } = 0.1f;
        [field: SerializeField] public Camera worldCamera { get; set; }

        public bool isRootCanvas
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() != null) return false;
                return true;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; }
                return root;
            }
        }

        public Rect pixelRect
        {
            get
            {
                var rt = transform as RectTransform;
                if (rt == null) return new Rect(0f, 0f, Screen.width, Screen.height);
                var size = rt.rect.size * scaleFactor;
                return new Rect(0f, 0f, size.x, size.y);
            }
        }

        public static void ForceUpdateCanvases()
        {
            foreach (var c in Object.FindObjectsOfType<Canvas>())
                if (c != null && c.isActiveAndEnabled && c.renderMode != RenderMode.WorldSpace && c.isRootCanvas) c.FitScreen();
            UI.LayoutRebuilder.PerformPendingRebuilds();
            willRenderCanvases?.Invoke();
        }

        void FitScreen()
        {
            var rt = transform as RectTransform;
            if (rt == null) return;
            float s = scaleFactor > 0f ? scaleFactor : 1f;
            var size = new Vector2(Screen.width / s, Screen.height / s);
            if (rt.sizeDelta != size) rt.sizeDelta = size;
            if (renderMode == RenderMode.ScreenSpaceOverlay)
            {
                var scale = new Vector3(s, s, s);
                if (rt.localScale != scale) rt.localScale = scale;
                var centre = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                if (rt.position != centre) rt.position = centre;
            }
        }
    }
}
