/*
 * Moves a RectTransform's anchoredPosition between `from` and `to` by eased progress. Initialize
 * sets both ends to the current position, so nothing moves until one end is edited.
 */
using UnityEngine;

public class GTweenAnchoredPosition : GTween
{
    public Vector2 from;
    [HideInNormalInspector]
    public RectTransform rect;
    public Vector2 to;
    protected override void OnAnimationTimeChange()
    {
        rect.anchoredPosition = Vector2.Lerp(from, to, effectiveAnimationTime);
    }

    protected override void Initialize()
    {
        rect = (RectTransform)transform;
        from = rect.anchoredPosition;
        to = rect.anchoredPosition;

    }

    public override void ForceInitialize()
    {
        base.ForceInitialize();
    }
}
