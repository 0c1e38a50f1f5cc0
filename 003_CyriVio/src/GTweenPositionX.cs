/*
 * Tweens only the local x coordinate between from and to, keeping y and z. Initialize sets both
 * ends to the current x.
 */
using UnityEngine;

public class GTweenPositionX : GTween {

	public float from, to;

    protected override void Initialize()
    {
        from = transform.localPosition.x;
        to = transform.localPosition.x;
	}

    public override void ForceInitialize()
    {
        base.ForceInitialize();
    }

    protected override void OnAnimationTimeChange()
    {
        Vector3 v = transform.localPosition;
        v.x = Mathf.Lerp(from,to, effectiveAnimationTime);
        transform.localPosition = v;
    }




}
