/*
 * Colour conversion in both directions. Converting from RGB gives a hue in 0..1, and an HSL-style
 * saturation and lightness, (max + min) / 2, with the lightness stored in v. FromAhsb turns a hue
 * in degrees with that saturation and lightness back into a colour, and Convert(HSV) feeds it h *
 * 360 with full alpha. ToString and ReadFromString give a semicolon-separated text form.
 */
using UnityEngine;
using System;

public struct HSV
{
    public float h;
    public float s;
    public float v;
    public static HSV Create(float h, float s, float v)
    {
        return new HSV() { h = h, s = s, v = v };
    }

    public static HSV Convert(float r, float g, float b)
    {
        float min, max, delta;
        float h = 0, s = 0, l = 0;

        max = Mathf.Max(Mathf.Max(r, g), b);
        min = Mathf.Min(Mathf.Min(r, g), b);
        l = (min + max) / 2;

        // Black, or any zero lightness, returns at once with hue and saturation 0.
        if (l <= 0)
            return Create(h, s, l);

        delta = max - min;
        s = delta;

        // Equal channels give zero delta, a grey with hue 0; the early return also keeps the
        // divisions below from dividing by zero.
        if (s > 0)
            s /= (l <= 0.5f) ? (max + min) : (2 - max - min);
        else
            return Create(h, s, l);

        float r2 = (max - r) / delta;
        float g2 = (max - g) / delta;
        float b2 = (max - b) / delta;

        // The hue lands in one of six sectors; pure red (1, 0, 0) gives 5 + b2 = 6, so h becomes
        // 1, the same hue as 0 once FromAhsb wraps it.
        if (r == max)
            h = (g == min) ? 5 + b2 : 1 - g2;
        else if (g == max)
            h = (b == min) ? 1 + r2 : 3 - b2;
        else
            h = (r == min) ? 3 + g2 : 5 - r2;

        h /= 6;

        return Create(h, s, l);
    }

    public static Color Convert(HSV hvs)
    {
        return FromAhsb(255, hvs.h * 360, hvs.s, hvs.v);
    }

    public static Color FromAhsb(int alpha, float hue, float saturation, float brightness)
    {
        // Zero saturation returns grey at the given lightness, unclamped.
        if (saturation == 0) return new Color() { r = brightness, g = brightness, b = brightness, a = alpha / 255f };
        float c1, c2, c3;
        // c1 and c3 are the largest and smallest channel values for this lightness and saturation.
        if (0.5 < brightness)
        {
            c1 = brightness - brightness * saturation + saturation;
            c3 = brightness + brightness * saturation - saturation;
        }
        else
        {
            c1 = brightness + brightness * saturation;
            c3 = brightness - brightness * saturation;
        }
        // A hue past a whole turn (an offset hue) is the same colour as its wrapped value.
        hue = Mathf.Repeat(hue, 360f);
        // Each of the sectors 0 to 5 spans 60 degrees.
        int hueSection = Mathf.FloorToInt(hue / 60);
        // Hues from 300 up are shifted negative, so sector 5 interpolates over -1 to 0.
        if (300 <= hue)
        {
            hue -= 360;
        }

        hue = hue / 60;
        // Removes the offset of the sector pair, so the hue falls in -1..1 around the pair's
        // shared primary; at 90 degrees, sector 1 gives 1.5 - 2 = -0.5, and c2 becomes the
        // midpoint of c1 and c3.
        hue -= 2 * Mathf.Floor((hueSection + 1) % 6f / 2);
        if (hueSection % 2 == 0)
        {
            c2 = hue * (c1 - c3) + c3;
        }
        else
        {
            c2 = c3 - hue * (c1 - c3);
        }
        int crossingValue1 = Mathf.RoundToInt(Mathf.Clamp01(c1) * 255);
        int crossingValue2 = Mathf.RoundToInt(Mathf.Clamp01(c2) * 255);
        int crossingValue3 = Mathf.RoundToInt(Mathf.Clamp01(c3) * 255);
        // Each sector puts the largest, middle and smallest values into a different channel order;
        // at 90 degrees green is largest and red lies in between.
        switch (hueSection)
        {
            case 1:
                return new Color32((byte)crossingValue2, (byte)crossingValue1, (byte)crossingValue3, (byte)alpha);
            case 2:
                return new Color32((byte)crossingValue3, (byte)crossingValue1, (byte)crossingValue2, (byte)alpha);
            case 3:
                return new Color32((byte)crossingValue3, (byte)crossingValue2, (byte)crossingValue1, (byte)alpha);
            case 4:
                return new Color32((byte)crossingValue2, (byte)crossingValue3, (byte)crossingValue1, (byte)alpha);
            case 5:
                return new Color32((byte)crossingValue1, (byte)crossingValue3, (byte)crossingValue2, (byte)alpha);
            default:
                return new Color32((byte)crossingValue1, (byte)crossingValue2, (byte)crossingValue3, (byte)alpha);
        }
    }

    public static HSV Convert(Color color)
    {

        return Convert(color.r, color.g, color.b);

    }
    public override string ToString()
    {
        return h.ToString("F2") + ";" + s.ToString("F2") + ";" + v.ToString("F2");
    }

    /// <summary>
    /// A string without exactly three parts leaves the fields as they were; three parts with any
    /// unparsable one set all three to 0.
    /// </summary>
    public void ReadFromString(string value)
    {
        bool isOk = true;

        string[] strHSV = value.Split(';');
        if (strHSV.Length == 3)
        {

            isOk &= float.TryParse(strHSV[0], out h);
            isOk &= float.TryParse(strHSV[1], out s);
            isOk &= float.TryParse(strHSV[2], out v);

        }
        if (!isOk)
        {
            h = 0;
            s = 0;
            v = 0;
        }
    }
}
