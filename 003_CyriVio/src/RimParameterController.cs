/*
 * Refresh scales the rim's x and y by (17 + dimeter) / 17 and leaves z at 1. For example, dimeter
 * 1 gives 18/17 ≈ 1.059 and a realDimeter of about 0.457.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RimParameterController : MonoBehaviour 
{
	public const float r17Dimeter = 0.4318f;
	public float xyRescale
	{
		get
		{
			return (17f+dimeter)/17f;
		}
	}

	public float realDimeter
	{
		get
		{
			return xyRescale*r17Dimeter;
		}
	}

	[HideInInspector]
	public int dimeter;

	void Resize()
	{
		Vector3 scaleVec = Vector3.one;
		scaleVec.y = scaleVec.x = xyRescale;
		transform.localScale = scaleVec;
	}

	public void Refresh()
	{
		Resize();
	}
}
