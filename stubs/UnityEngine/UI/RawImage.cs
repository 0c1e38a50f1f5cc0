// Stand-in for UnityEngine.UI.RawImage: shows a texture through a UV rectangle; keeps both.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        protected RawImage() { }

        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } }
        public Rect uvRect { get { return m_UVRect; } set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); } }
        /// <summary>
        /// Null without a texture, where Unity falls back to the material's texture or a white one.
        /// </summary>
        public override Texture mainTexture { get { return m_Texture; } }

        public override void SetNativeSize()
        {
            var tex = mainTexture;
            if (tex == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(Mathf.RoundToInt(tex.width * uvRect.width), Mathf.RoundToInt(tex.height * uvRect.height));
        }
    }
}
