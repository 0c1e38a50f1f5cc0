/*
 * Turns off shadow casting and receiving on every active MeshRenderer found by FindObjectsOfType;
 * skinned renderers are a different type and stay untouched.
 */
using UnityEngine;

public class DisableAllShadows : MonoBehaviour
{

    [AttributeButton("")]
    public void DisableAllShadowsReciversAndCasters()
    {
        var meshRenderers = GameObject.FindObjectsOfType<MeshRenderer>();

        foreach (var mr in meshRenderers)
        {
            mr.receiveShadows = false;
            mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
    }
}
