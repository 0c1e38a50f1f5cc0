/*
 * Each LateUpdate, copies the target's position and rotation; it does nothing while no target is
 * set.
 */
using UnityEngine;

public class CameraFixTo : MonoBehaviour
{
	public Transform target;

	private void LateUpdate()
	{
		if (target)
		{
			transform.position = target.position;
			transform.rotation = target.rotation;
		}
	}
}
