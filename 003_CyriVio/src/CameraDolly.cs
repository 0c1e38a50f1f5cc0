using System;
using UnityEngine;

/// <summary>
/// A camera place: its transform is where the camera stands, and cameraDollProperties.target the
/// point it looks at. The camera follows the dolly CameraFlowController is attached to.
/// </summary>
public class CameraDolly : MonoBehaviour
{
    [Serializable]
    public class CameraDollProperties
    {
        public Vector3 target;
    }

    public CameraDollProperties cameraDollProperties = new CameraDollProperties();

    /// <summary>
    /// The dolly's rotation turned to its target (its own rotation when it stands on the target).
    /// </summary>
    public Quaternion lookRotation
    {
        get
        {
            Vector3 direction = cameraDollProperties.target - transform.position;
            return direction.sqrMagnitude > 0 ? Quaternion.LookRotation(direction) : transform.rotation;
        }
    }
}
