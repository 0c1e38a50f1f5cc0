/*
 * Applies hue, saturation and value offsets to a fixed original colour. Every offset change
 * recomputes the offset HSV from the original and sets dirty, and currentColor turns that HSV back
 * into a Color. Offsets round-trip as text through ToString and ReadFromString, which Save and
 * Load store under a key in SourcePreff.Static.
 */
using UnityEngine;
using System;

[Serializable]
public class HSVOffsetProperty
{
    /// <summary>
    /// Unity serializes only the public fields here, so these values live only in memory; offsets
    /// persist through Save and Load.
    /// </summary>
    HSV _offsetedHSV;
    HSV _orginalHSV;

    float offset_h;
    float offset_s;
    float offset_v;

    public Color orginalColor;
    /// <summary>
    /// Set on construction and on every recompute; this class never clears it.
    /// </summary>
    public bool dirty = true;
    public HSV onlyColor
    {
        get
        {
            // Saturation 1 at lightness 0.5 gives the fully vivid hue on its own.
            return new HSV() { h = _offsetedHSV.h, s = 1, v = 0.5f };
        }
    }
    public HSV onlySaturation
    {
        get
        {
            return new HSV() { h = _offsetedHSV.h, s = _offsetedHSV.s,v=0.5f };
        }
    }

    public HSVOffsetProperty(Color orginalColor)
    {
        this.orginalColor = orginalColor;
        _orginalHSV = HSV.Convert(orginalColor);
        _offsetedHSV = HSV.Convert(orginalColor);
        UpdateHsv();
    }


    void UpdateHsv()
    {
        // Hue and value are not clamped here, since FromAhsb wraps the hue and clamps the
        // channels; only saturation is held to 0..1.
        _offsetedHSV.h = _orginalHSV.h + offset_h;
        _offsetedHSV.s = Mathf.Clamp01(_orginalHSV.s + offset_s);
        _offsetedHSV.v = _orginalHSV.v + offset_v;
        updatedHSVValues = true;
        dirty = true;
    }


    public float Offset_H
    {
        get { return offset_h; }
        set
        {
            offset_h = value;
            UpdateHsv();
        }
    }
    public float Offset_S
    {
        get { return offset_s; }
        set
        {
            offset_s = value;
            UpdateHsv();
        }
    }
    public float Offset_V
    {
        get { return offset_v; }
        set
        {
            offset_v = value;
            UpdateHsv();
        }
    }


    public HSV orginalHVS
    {
        get { return _orginalHSV; }
    }
    public HSV hsv
    {
        get { return _offsetedHSV; }
    }

    bool updatedHSVValues;
    public Color currentColor
    {
        get
        {
            if (!updatedHSVValues)
                UpdateHsv();
            return HSV.Convert(hsv);
        }
    }

    public void Reset()
    {
        offset_h = offset_s = offset_v = 0;

        UpdateHsv();

    }
    public void Load(string path) {
         // A missing key loads zero offsets, which gives back the original colour.
         ReadFromString(SourcePreff.Static.GetString(path, "0;0;0"));
    }
    public void Save(string path)
    {
        SourcePreff.Static.SetString(path, ToString());
    }

    public override string ToString()
    {
        // Two decimals only, so an offset of 0.123 is saved and reloaded as 0.12.
        return offset_h.ToString("F2") + ";" + offset_s.ToString("F2") + ";" + offset_v.ToString("F2");
    }
    public void ReadFromString(string  value)
    {
        bool isOk = true;

        string [] strHSV = value.Split(';');
        if (strHSV.Length == 3)
        {
           
            isOk &= float.TryParse(strHSV[0],out offset_h);
            isOk &= float.TryParse(strHSV[1], out offset_s);
            isOk &= float.TryParse(strHSV[2], out offset_v);

        }
         if (!isOk)
        {
           offset_h=offset_s=offset_v = 0;
        }
         UpdateHsv();


    }
}
