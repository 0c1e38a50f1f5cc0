using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The colour sliders of the paint screen. They set the hue, saturation and lightness offsets of
/// targetPaint's three colours, repaint the paint's materials, keep the colours and call onChanged.
/// Hue runs 0..1 (a full turn), saturation -1..1 and lightness -0.5..0.5; 0 keeps the colour.
/// </summary>
public class HSVController : MonoBehaviour
{
    public Slider sliderHue;
    public Slider sliderSaturation;
    public Slider sliderLightness;

    public Action onChanged;

    Paint m_targetPaint;
    bool settingUp;

    /// <summary>
    /// Setting it moves the sliders to the paint's offsets.
    /// </summary>
    public Paint targetPaint
    {
        get { return m_targetPaint; }
        set
        {
            m_targetPaint = value;
            Setup();
        }
    }

    void Awake()
    {
        SetupSlider(sliderHue, 0, 1);
        SetupSlider(sliderSaturation, -1, 1);
        SetupSlider(sliderLightness, -0.5f, 0.5f);
    }

    void SetupSlider(Slider slider, float min, float max)
    {
        if (slider == null)
            return;
        slider.minValue = min;
        slider.maxValue = max;
        slider.onValueChanged.AddListener(v => OnSliderChanged());
    }

    /// <summary>
    /// Moves the sliders to targetPaint's offsets without changing the paint.
    /// </summary>
    public void Setup()
    {
        if (m_targetPaint == null)
            return;
        settingUp = true;
        var color = m_targetPaint.paintCustomization.ambientColor;
        if (sliderHue) sliderHue.value = color.Offset_H;
        if (sliderSaturation) sliderSaturation.value = color.Offset_S;
        if (sliderLightness) sliderLightness.value = color.Offset_V;
        settingUp = false;
    }

    void OnSliderChanged()
    {
        if (settingUp || m_targetPaint == null)
            return;
        var customization = m_targetPaint.paintCustomization;
        foreach (var color in new[] { customization.ambientColor, customization.candyColor, customization.reflectionColor })
        {
            if (sliderHue) color.Offset_H = sliderHue.value;
            if (sliderSaturation) color.Offset_S = sliderSaturation.value;
            if (sliderLightness) color.Offset_V = sliderLightness.value;
        }
        m_targetPaint.RepaintAll();
        m_targetPaint.SaveColorSample(null);
        if (onChanged != null)
            onChanged();
    }
}
