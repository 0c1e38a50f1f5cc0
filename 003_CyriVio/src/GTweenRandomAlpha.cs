/*
 * Fades a CanvasGroup toward the effective time and adds Perlin noise weighted by sin(πt), so the
 * noise is strongest at t = 0.5 and vanishes at t = 0 and t = 1.
 */
using UnityEngine;

public class GTweenRandomAlpha : GTween
{
    public CanvasGroup canvas;
    float alphaVal;
    public float noisePower = 1f;
    protected override void OnAnimationTimeChange()
    {
        // Maps the noise to roughly -1 to 1. At t = 0.5 with noisePower 1, alpha can range from
        // about -0.5 to 1.5.
        float randomPerlin = (2f * (Mathf.PerlinNoise((effectiveAnimationTime) * 10 , (effectiveAnimationTime) * 10 ) - 0.5f));
        float deltaExplode = Mathf.Sin(effectiveAnimationTime * Mathf.PI);
        alphaVal = noisePower * randomPerlin * deltaExplode +effectiveAnimationTime;
        canvas.alpha = alphaVal;
    }

    protected override void Initialize()
    {
        canvas = GetComponent<CanvasGroup>();
    }

    public override void ForceInitialize()
    {
        base.ForceInitialize();
        canvas = GetComponent<CanvasGroup>();
    }
}
