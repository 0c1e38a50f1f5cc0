/*
 * Tweens the local x coordinate between from and to.
 */
using UnityEngine;

public class GTweenX : GTween {

	public float from, to;

	protected override void Initialize()
	{
		// Only the start is captured here, so to keeps its set value.
		from = transform.localPosition.x;
	}

	protected override void OnAnimationTimeChange()
	{
		Vector3 v = transform.localPosition;
		v.x = Mathf.Lerp(from,to, effectiveAnimationTime);
		transform.localPosition = v;
	}


}
