using UnityEngine;

public class CameraFixTo : MonoBehaviour
{
	public Transform target;

	/// <summary>
	/// LateUpdate runs after the target has moved in Update, so the camera matches its final pose
	/// for the frame.
	/// </summary>
	private void LateUpdate()
	{
		// This is also false once the target has been destroyed.
		if ((bool)target)
		{
			base.transform.position = target.position;
			base.transform.rotation = target.rotation;
		}
	}
}
