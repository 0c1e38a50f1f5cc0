/*
 * Rotates the transform by tweening each Euler angle separately, so going from 350 to 10 degrees
 * sweeps back through 180 instead of taking the short way.
 */
using UnityEngine;

public class GTweenRotation : GTween
{
    public Vector3 from, to;

    protected override void OnAnimationTimeChange()
    {
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, effectiveAnimationTime));
    }

    protected override void Initialize()
    {
        from = transform.localRotation.eulerAngles;
        to = transform.localRotation.eulerAngles;
    }

    public override void ForceInitialize()
    {

        base.ForceInitialize();
        
    }
}
