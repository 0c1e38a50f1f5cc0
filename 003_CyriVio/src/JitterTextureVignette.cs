/*
 * Grey vignette asset: brightness falls with distance from the plane's centre, shaped by power,
 * amount and a correction curve.
 */
using UnityEngine;

public class JitterTextureVignette : JitterTexture
{
    public float power = 1f;
    public float scale = 1f;
    public float amount = 1f;
    public AnimationCurve correctionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    protected override float code
    {
        get
        {
            float curveValue = 0f;
            for (int j = 0; j <= 5; j++)
            {
                curveValue += j * 10 + correctionCurve.Evaluate(j / 5f);
            }

            return power + scale * Mathf.PI + amount * Mathf.Exp(1) + curveValue;
        }
    }

    public override float zFunc(float x, float y)
    {
        // amount*(1 - r)^power with r the distance from centre: (0.3, 0.4) gives r = 0.5, so
        // 0.25*amount at power 2, before the curve.
        float value = amount * Mathf.Pow(1f - Mathf.Pow(Mathf.Pow(Mathf.Abs(x), 2f) + Mathf.Pow(Mathf.Abs(y), 2f), 0.5f), power);
        return correctionCurve.Evaluate(value);
    }

    public override Vector3 v3Func(float x, float y)
    {
        // Colour rendering therefore starts from black, leaving only the dither nudges.
        return Vector3.zero;
    }
}
