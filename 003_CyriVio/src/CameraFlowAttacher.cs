/*
 * Passes this object's CameraDolly to the CameraFlowController singleton via AtachNew.
 */
using UnityEngine;

public class CameraFlowAttacher : MonoBehaviour
{
  [AttributeButton]
  public void Attach() => SingletonBehaviour<CameraFlowController>.instance.AtachNew(this.GetComponent<CameraDolly>());
}
