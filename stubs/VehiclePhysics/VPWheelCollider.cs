// Stand-in for Vehicle Physics Pro's VPWheelCollider: a wheel's radius and the graphics it turns.
// The game names it without a namespace, as the plug-in's version it used declared it.
using UnityEngine;

public class VPWheelCollider : MonoBehaviour
{
	public float radius = 0.3f;
	public Transform wheelTransform;
}
