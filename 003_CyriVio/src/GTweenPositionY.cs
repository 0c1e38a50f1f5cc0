/*
 * Tweens only the local y coordinate between from and to, keeping x and z. Initialize sets both
 * ends to the current y.
 */
using UnityEngine;

public class GTweenPositionY : GTween
{

    public float from, to;

    protected override void Initialize()
    {
        from = transform.localPosition.y;
        to = transform.localPosition.y;
    }

    public override void ForceInitialize()
    {
        base.ForceInitialize();
    }

    protected override void OnAnimationTimeChange()
    {
        Vector3 v = transform.localPosition;
        v.y = Mathf.Lerp(from, to, effectiveAnimationTime);
        transform.localPosition = v;
    }




}
