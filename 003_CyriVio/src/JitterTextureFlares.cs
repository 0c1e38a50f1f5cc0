/*
 * Builds flare textures by adding up cone-shaped spots, each with its own centre, rotation,
 * per-axis scale, falloff power, strength, colour and correction curve, then shaping the total
 * with the asset's own curve and amount. The code properties fold every setting into one float so
 * JitterTexture can tell when to rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class FlareProperties
{
    public Vector2 cetner;
    public Vector2 scale = new Vector2(1f, 1f);
    public float rotationAngle;
    public float power = 1f;
    public float amount = 1f;
    public Color color;
    public AnimationCurve correctionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public float code
    {
        get
        {

            float curveValue = 0f;
            for (int j = 0; j <= 5; j++)
            {
                // Samples the curve at 0, 0.2, ..., 1; the j*10 terms add a constant 150, so only
                // the curve values change the total.
                curveValue += j * 10 + correctionCurve.Evaluate(j / 5f);
            }
            return power + scale.x * Mathf.PI + scale.y * Mathf.PI + amount * Mathf.Exp(1) + curveValue + cetner.x + cetner.y + rotationAngle + color.r + color.g + color.b;
        }
    }
}

public class JitterTextureFlares : JitterTexture
{
    public List<FlareProperties> flares = new List<FlareProperties>();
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
            float sum = power + scale * Mathf.PI + amount * Mathf.Exp(1) + curveValue;
            foreach (FlareProperties f in flares)
                sum += f.code;
            return sum;
        }
    }

    public float baseFunc(float x, float y)
    {
        // A cone: 1 at the origin, falling linearly to 0 at distance 1 and held at 0 beyond, so
        // (0.6, 0.8) gives 0 and (0.3, 0.4) gives 0.5.
        return Mathf.Clamp(1f - (Mathf.Sqrt(Mathf.Pow(x, 2f) + Mathf.Pow(y, 2f))), 0f, 10000f);
    }

    public override float zFunc(float x, float y)
    {
        float sum = 0f;
        foreach (FlareProperties f in flares)
        {
            float newX = x - f.cetner.x;
            float newY = y - f.cetner.y;

            // The point is taken relative to the flare centre, rotated by rotationAngle in
            // radians, then multiplied by scale per axis, so a larger scale makes the flare
            // smaller along that axis.
            float rotatedX = (newX * Mathf.Cos(f.rotationAngle) - newY * Mathf.Sin(f.rotationAngle)) * f.scale.x;
            float rotatedY = (newX * Mathf.Sin(f.rotationAngle) + newY * Mathf.Cos(f.rotationAngle)) * f.scale.y;

            sum += f.correctionCurve.Evaluate(f.amount * Mathf.Pow(baseFunc(rotatedX, rotatedY), f.power));
        }
        // With no flares the sum is zero and the result is amount times the global curve at 0.
        return amount * correctionCurve.Evaluate(sum);
    }

    public override Vector3 v3Func(float x, float y)
    {
        Vector3 sum = Vector3.zero;
        foreach (FlareProperties f in flares)
        {
            float newX = x - f.cetner.x;
            float newY = y - f.cetner.y;

            float rotatedX = (newX * Mathf.Cos(f.rotationAngle) - newY * Mathf.Sin(f.rotationAngle)) * f.scale.x;
            float rotatedY = (newX * Mathf.Sin(f.rotationAngle) + newY * Mathf.Cos(f.rotationAngle)) * f.scale.y;

            // Each channel weights the same cone by the flare colour; unlike zFunc, the asset's
            // own curve is not applied to the sum, only amount.
            sum += new Vector3(f.correctionCurve.Evaluate(f.amount * f.color.r * Mathf.Pow(baseFunc(rotatedX, rotatedY), f.power)),
                f.correctionCurve.Evaluate(f.amount * f.color.g * Mathf.Pow(baseFunc(rotatedX, rotatedY), f.power)),
                f.correctionCurve.Evaluate(f.amount * f.color.b * Mathf.Pow(baseFunc(rotatedX, rotatedY), f.power)));
        }
        return amount * sum;

    }

}
