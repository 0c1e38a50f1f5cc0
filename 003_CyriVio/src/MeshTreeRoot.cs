/*
 * The most recently enabled instance becomes the static current receiver, and OnChange subscribers
 * are notified, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshTreeRoot : MonoBehaviour
{

    public static MeshTreeRoot currentMeshShadowReciver=null;
    void OnEnable()
    {
        currentMeshShadowReciver = this;

        if (OnChange != null)
            OnChange();
    }

    public FastShadowReceiver.OctMeshTree meshTreeBase;

    public static System.Action OnChange;
}
