/*
 * Shows a copy of orginalMesh whose vertex colours are turned to grey, remapped through
 * intensityCorrection, with alpha kept. OnValidate rebuilds the copy whenever the source mesh
 * changes, recolours it on every run, then assigns it to the MeshFilter. OnAwake runs the same
 * step when called.
 */
using UnityEngine;

public class VertexColorTuner : MonoBehaviour
{
    MeshFilter _meshFilter;
    /// <summary>
    /// Caches GetComponent so the lookup runs once; a null or destroyed cache is looked up again.
    /// </summary>
    public MeshFilter meshFilter
    {
        get
        {
            if (_meshFilter == null)
                _meshFilter = GetComponent<MeshFilter>();
            return _meshFilter;
        }
        set { 
            _meshFilter = value; 
        }
    }
    MeshRenderer _meshRenderer;
    public MeshRenderer meshRenderer
    {
        get
        {
            if (_meshRenderer == null)
                _meshRenderer = GetComponent<MeshRenderer>();
            return _meshRenderer;
        }
        set
        {
            _meshRenderer = value;
        }
    }

    Mesh copyMesh;
    public Mesh orginalMesh;
    Mesh previousOrginalMesh;
    Color[] colors;

    public AnimationCurve intensityCorrection = AnimationCurve.Linear(0, 0, 1, 1);


    public void ResetCopyMesh()
    {
        copyMesh = new Mesh();
        // Vertices are set before triangles because SetTriangles rejects indices beyond the vertex
        // count; only positions, normals, submesh triangles and the first UV set are copied.
        copyMesh.vertices = orginalMesh.vertices;
     
        copyMesh.normals = orginalMesh.normals;
        copyMesh.subMeshCount = orginalMesh.subMeshCount;
        for (int i = 0; i < orginalMesh.subMeshCount; i++)
        {
            copyMesh.SetTriangles(orginalMesh.GetTriangles(i), i);
        }
        copyMesh.uv = orginalMesh.uv;
    }

    void OnValidate()
    {

        // The copy is rebuilt only when the source reference changes to a mesh, so curve edits
        // reuse the same copy.
        if (previousOrginalMesh != orginalMesh && orginalMesh != null)
        {
            ResetCopyMesh();
            previousOrginalMesh = orginalMesh;
        }

        if (orginalMesh != null)
        {
            // A mesh without vertex colours gives an empty array, so the copy gets none.
            colors = orginalMesh.colors;


            for (int i = 0; i < colors.Length; i++)
            {
                // grayscale weights the channels 0.299, 0.587 and 0.114, so pure red gives 0.299,
                // which the default linear curve keeps.
                var master = colors[i].grayscale;
                var correctedMaster = intensityCorrection.Evaluate(master);

                colors[i] = new Color(correctedMaster, correctedMaster, correctedMaster, colors[i].a);
            }
            copyMesh.colors = colors;
            meshFilter.mesh = copyMesh;
        }
    }

    [AttributeButton("Reset")]
    void OnEnable()
    {
      
    }

    public void Refresh()
    {
        OnEnable();
    }

    public void OnAwake()
    {
        OnValidate();
    }
}
