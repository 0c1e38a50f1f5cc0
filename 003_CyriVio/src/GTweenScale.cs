/*
 * Tweens the local scale linearly between from and to. Initialize sets both ends to the current
 * scale.
 */
using UnityEngine;

public class GTweenScale : GTween
{

    public Vector3 from, to;

    protected override void OnAnimationTimeChange()
    {
        transform.localScale = Vector3.Lerp(from, to, effectiveAnimationTime);
    }

    protected override void Initialize()
    {
        from = transform.localScale;
        to = transform.localScale;
    }

    public override void ForceInitialize()
    {
        base.ForceInitialize();

    }
}
