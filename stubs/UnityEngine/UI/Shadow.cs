// Stand-in for UnityEngine.UI.BaseMeshEffect, Shadow and Outline: vertex effects with their
// settings; no mesh is changed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected BaseMeshEffect() { }
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }
    }

    public class Shadow : BaseMeshEffect
    {
        const float kMaxEffectDistance = 600f;
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        protected Shadow() { }

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; } }
        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            // Unity's Shadow also marks the graphic's vertices dirty when the distance changes;
            // this stub only stores the clamped value.
            set { m_EffectDistance = new Vector2(Mathf.Clamp(value.x, -kMaxEffectDistance, kMaxEffectDistance), Mathf.Clamp(value.y, -kMaxEffectDistance, kMaxEffectDistance)); }
        }
    }

    public class Outline : Shadow
    {
        protected Outline() { }
    }
}
