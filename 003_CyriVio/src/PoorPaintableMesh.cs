/*
 * Gives a mesh a copy of its original material with a chosen main texture, and shares one
 * generated material among all objects using the same pair. In the editor, OnEnable copies the
 * material and texture from PaintableObject and PaintableMesh components when present. Update
 * reruns that setup every editor frame and can rename the object after the material, and
 * OnValidate reruns it after inspector edits. Generated materials live in a static cache that
 * GetMaterial searches and refills.
 */
using UnityEngine;
[ExecuteInEditMode]
[HierarchyWindowExtension.Icon("Assets/Editor Extensions/Hierarchy Window Extensions/Icons/paint.psd", typeof(PoorPaintableMesh))]
public class PoorPaintableMesh : MonoBehaviour
{
    public bool nameFromMaterial = true;

    public Material orgianlMaterial;

    Material chachedMaterial;
    public Texture texture;

    /// <summary>
    /// Keyed by original material and texture; created on first use by the property below.
    /// </summary>
    public static System.Collections.Generic.Dictionary<MaterialTextureCombine, Material> m_materialsDictionary = null;
    public static System.Collections.Generic.Dictionary<MaterialTextureCombine, Material> materialsDictionary
    {
        get
        {
            if (m_materialsDictionary == null)
            {

                m_materialsDictionary = new System.Collections.Generic.Dictionary<MaterialTextureCombine, Material>();
            }
            return m_materialsDictionary;
        }
    }

    /// <summary>
    /// Scans every key and compares both fields. A match whose material was destroyed equals null
    /// under Unity's equality, so its entry is removed and a new copy with _MainTex set to the
    /// texture is made and cached.
    /// </summary>
    public static Material GetMaterial(Material orgianlMaterial, Texture texture)
    {
        bool matialFound = false;
        MaterialTextureCombine oldKey = new MaterialTextureCombine()
        {

        };
        foreach (var key in materialsDictionary.Keys)
        {
            if (key.orginalMaterial == orgianlMaterial && key.texture == texture)
            {
                Material material = m_materialsDictionary[key];

                if (material == null)
                {
                    matialFound = true;
                    oldKey = key;
                }
                else
                {
                    return material;
                }
            }
        }
        if (matialFound)
        {
            materialsDictionary.Remove(oldKey);
        }
        var matCombine = new MaterialTextureCombine()
        {
            orginalMaterial = orgianlMaterial,
            texture = texture
        };
        var newMaterial = new Material(orgianlMaterial);
        newMaterial.SetTexture("_MainTex", texture);
        materialsDictionary.Add(matCombine, newMaterial);
        return newMaterial;
    }

    MeshRenderer m_meshRenderer;
    public MeshRenderer meshRenderer
    {
        // Fetches the renderer again whenever the cached one is null or destroyed.
        get { return m_meshRenderer = m_meshRenderer == null ? GetComponent<MeshRenderer>() : m_meshRenderer; }
    }
    void OnEnable()
    {
        if (!Application.isPlaying)
        {
            if (GetComponent<PaintableObject>() != null)
            {
                orgianlMaterial = GetComponent<PaintableObject>().orginalMaterial;
            }
            if (GetComponent<PaintableMesh>() != null)
            {
                texture = GetComponent<PaintableMesh>().texture;
            }
        }
        if (orgianlMaterial != null && meshRenderer != null)
        {
            // In play mode a cached material is reused as is; in the editor it is replaced once
            // its _MainTex no longer matches texture.
            if (chachedMaterial == null || (!Application.isPlaying && chachedMaterial.GetTexture("_MainTex") != texture))
            {
                chachedMaterial = GetMaterial(orgianlMaterial, texture);
            }
            // sharedMaterial, so the renderer uses the cached instance rather than a per-object
            // copy.
            meshRenderer.sharedMaterial = chachedMaterial;
        }
    }

    void OnValidate()
    {
        OnEnable();
    }
    void Update()
    {
        if (!Application.isPlaying)
        {
            if (nameFromMaterial && orgianlMaterial != null)
            {
                // Renames the GameObject on every editor frame while nameFromMaterial is set.
                name = orgianlMaterial.name;
            }
            OnValidate();
        }
    }
}
