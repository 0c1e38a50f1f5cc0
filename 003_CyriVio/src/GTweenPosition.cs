/*
 * Moves the local position in a straight line between from and to, following the tween's effective
 * time. Initialize sets both ends to the current position.
 */
using UnityEngine;

public class GTweenPosition : GTween
{
    public Vector3 from, to;

    protected override void OnAnimationTimeChange()
    {
        transform.localPosition = Vector3.Lerp(from, to, effectiveAnimationTime);
    }
    protected override void Initialize()
    {
        to = from = transform.localPosition;
    }

    public override void ForceInitialize()
    {
        base.ForceInitialize();
    }
}
