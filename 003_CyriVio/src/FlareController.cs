/*
 * Computes a flattened forward direction: the parent's forward with its vertical part scaled by
 * compressionY, left unnormalised.
 */
using UnityEngine;

public class FlareController : MonoBehaviour
{

    Transform CameraTransform;

    float FlareDistance = 100;

    public float compressionY = 0.8f;

    Vector3 forward
    {
        get
        {
            Vector3 targetForward = transform.parent.forward;
            targetForward.y *= compressionY;
            return targetForward;
        }
    }



    void LateUpdate()
    {
    }
}
