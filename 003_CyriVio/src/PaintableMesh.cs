/*
 * Assigns the MeshRenderer's shared material and, when ReadTexture is called, copies that
 * material's main texture into the public texture field.
 */
using UnityEngine;

[HierarchyWindowExtension.Icon("Assets/Editor Extensions/Hierarchy Window Extensions/Icons/paint.psd", typeof(PaintableMesh), 0)]
public class PaintableMesh : MonoBehaviour
{
    public Texture2D texture;

    /// <summary>
    /// Looked up again on each access.
    /// </summary>
    public MeshRenderer mr
    {
        get
        {
            return GetComponent<MeshRenderer>();
        }
    }

    public Material material
    {
        set
        {
            mr.sharedMaterial = value;
        }
    }

    public void ReadTexture()
    {
        texture = (Texture2D)mr.sharedMaterial.GetTexture("_MainTex");
    }


    void OnEnable()
    {
    }
}
