/*
 * 3D counterpart that moves anchoredPosition3D. Initialize captures the current position into both
 * `from` and `to`, so the tween is a no-op until one end is changed.
 */
using UnityEngine;

public class GTweenAnchoredPosition3D : GTween
{
    public Vector3 from;
    public RectTransform rect;
    public Vector3 to;
    protected override void OnAnimationTimeChange()
    {
        rect.anchoredPosition3D = Vector3.Lerp(from, to, effectiveAnimationTime);
    }

    protected override void Initialize()
    {
        rect = (RectTransform)transform;
        from = rect.anchoredPosition3D;
        to = rect.anchoredPosition3D;

    }
    public override void ForceInitialize()
    {
        base.ForceInitialize();
    }
}
