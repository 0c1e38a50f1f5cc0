// Stand-in for UnityEngine.CanvasRenderer and UIVertex: keeps the colour, alpha, material, texture
// and vertices given for drawing; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0, uv1, uv2, uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero, normal = new Vector3(0f, 0f, -1f), tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
        };
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        Material[] m_Materials = new Material[1];

        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        /// <summary>
        /// hasMoved is always false and absoluteDepth always -1 in this stub, whereas Unity reports
        /// whether the renderer moved and its depth in the canvas.
        /// </summary>
        public bool hasMoved { get { return false; } }
        public int absoluteDepth { get { return -1; } }
        public int materialCount { get { return m_Materials.Length; } set { System.Array.Resize(ref m_Materials, Mathf.Max(0, value)); } }
        public Texture texture { get; private set; }
        public int vertexCount { get { return m_Vertices.Count; } }

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
        /// <summary>
        /// Multiplies in every enabled CanvasGroup up to the root, even past one with
        /// ignoreParentGroups set, where Unity stops inheriting alpha.
        /// </summary>
        public float GetInheritedAlpha()
        {
            float a = m_Color.a;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>()) if (g.enabled) a *= g.alpha;
            return a;
        }

        public void SetVertices(List<UIVertex> vertices) { m_Vertices.Clear(); if (vertices != null) m_Vertices.AddRange(vertices); }
        public void SetVertices(UIVertex[] vertices, int size) { m_Vertices.Clear(); for (int i = 0; vertices != null && i < size && i < vertices.Length; i++) m_Vertices.Add(vertices[i]); }
        public void GetVertices(List<UIVertex> result) { result.Clear(); result.AddRange(m_Vertices); }

        public void SetMaterial(Material material, Texture texture) { materialCount = Mathf.Max(1, materialCount); m_Materials[0] = material; this.texture = texture; }
        public void SetMaterial(Material material, int index) { if (index >= materialCount) materialCount = index + 1; m_Materials[index] = material; }
        public Material GetMaterial() { return GetMaterial(0); }
        public Material GetMaterial(int index) { return index >= 0 && index < m_Materials.Length ? m_Materials[index] : null; }
        public void SetTexture(Texture texture) { this.texture = texture; }

        public void Clear() { m_Vertices.Clear(); texture = null; for (int i = 0; i < m_Materials.Length; i++) m_Materials[i] = null; }
    }
}
