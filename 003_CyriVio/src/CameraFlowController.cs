using UnityEngine;

/// <summary>
/// On the main camera: moves the camera to the dolly it is attached to, over the given time, and
/// then keeps it there and turned to the dolly's target, so the camera follows the dolly while it
/// moves. Disabled, it leaves the camera alone.
/// </summary>
public class CameraFlowController : MonoBehaviour
{
    public float defaultTime = 1f;

    [System.NonSerialized]
    public CameraDolly dolly;
    float time, elapsed;
    Vector3 startPosition;
    Quaternion startRotation;

    /// <summary>
    /// A negative time takes defaultTime, 0 jumps at once.
    /// </summary>
    public void AtachNew(CameraDolly dolly, float time = -1)
    {
        this.dolly = dolly;
        this.time = time < 0 ? defaultTime : time;
        elapsed = 0;
        startPosition = transform.position;
        startRotation = transform.rotation;
        if (this.time == 0)
            LateUpdate();
    }

    void LateUpdate()
    {
        if (dolly == null)
            return;
        dolly.transform.rotation = dolly.lookRotation;
        elapsed += Time.unscaledDeltaTime;
        float t = time > 0 ? Mathf.SmoothStep(0, 1, elapsed / time) : 1;
        transform.position = Vector3.Lerp(startPosition, dolly.transform.position, t);
        transform.rotation = Quaternion.Slerp(startRotation, dolly.transform.rotation, t);
    }
}
