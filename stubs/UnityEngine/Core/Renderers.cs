// Stand-in for Unity's renderer components (Renderer, MeshRenderer, MeshFilter) and
// UnityEngine.Rendering.ShadowCastingMode: they keep their materials, mesh and settings; nothing is drawn.
using System;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// In Unity isVisible is true only when some camera renders the object; this stub looks
        /// only at enabled and whether the GameObject is active.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        /// <summary>
        /// sortingLayerName and sortingLayerID are stored apart in this stub, so setting one leaves
        /// the other unchanged, unlike Unity, where both name the same sorting layer.
        /// </summary>
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
        }

        /// <summary>As in Unity, the first access makes this renderer its own copies of the shared materials.</summary>
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; instanced = true; }
        }

        void Instance()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) { var m = new Material(shared[i]); m.name = shared[i].name + " (Instance)"; shared[i] = m; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { block = null; return; }
            block = new MaterialPropertyBlock();
            block.CopyFrom(properties);
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (block == null) dest.Clear(); else dest.CopyFrom(block);
        }
        public bool HasPropertyBlock() { return block != null; }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh meshValue;
        public Mesh sharedMesh { get { return meshValue; } set { meshValue = value; } }
        public Mesh mesh
        {
            get
            {
                if (meshValue != null && !meshValue.name.EndsWith(" Instance"))
                {
                    var copy = (Mesh)Instantiate(meshValue);
                    copy.name = meshValue.name + " Instance";
                    meshValue = copy;
                }
                return meshValue;
            }
            set { meshValue = value; }
        }
    }
}
