/*
 * Draws this object's MeshCollider mesh as a faint, translucent red gizmo in the editor.
 */
using UnityEngine;

public class MeshColliderRenderer : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Mesh mesh = GetComponent<MeshCollider>().sharedMesh;
        Gizmos.color = new Color(1, 0, 0, 0.1f);
        Gizmos.DrawMesh(mesh);
    }
}
