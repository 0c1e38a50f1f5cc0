using UnityEngine;

/// <summary>
/// Vector helpers.
/// </summary>
public static class Math3d
{
	/// <summary>
	/// The angle in degrees from referenceVector to otherVector, positive when turning clockwise
	/// around normal (to the right, seen from above with Vector3.up).
	/// </summary>
	public static float SignedVectorAngle(Vector3 referenceVector, Vector3 otherVector, Vector3 normal)
	{
		Vector3 perpendicular = Vector3.Cross(normal, referenceVector);
		float angle = Vector3.Angle(referenceVector, otherVector);
		return angle * Mathf.Sign(Vector3.Dot(perpendicular, otherVector));
	}
}
