/*
 * Stores three slider values in public hue, saturation and brightness fields and shows them scaled
 * in labels. A listener is added only when both the slider and its label are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUICustomPaint : GUIPanelSingleton<GUICustomPaint> 
{
    public Text TextHUE;
    public Text TextSaturation;
    public Text TextBrightness;

    public Slider SliderHUE;
    public Slider SliderSaturation;
    public Slider SliderBrightness;

    public float HUE;
    public float Saturation;
    public float Brightness;

    public override void Start()
    {
        base.Start();
        if (SliderHUE && TextHUE)
            SliderHUE.onValueChanged.AddListener(OnValueChangedHUE);
        if (SliderSaturation && TextSaturation)
            SliderSaturation.onValueChanged.AddListener(OnValueChangedSaturation);
        if (SliderBrightness && TextBrightness)
            SliderBrightness.onValueChanged.AddListener(OnValueChangedBrightness);
    }

    private void OnValueChangedHUE(float val)
    {
        HUE = val;
        // Displays the hue in degrees: 0.5 shows as "180.00".
        TextHUE.text = (val * 360).ToString("0.00");
    }

    private void OnValueChangedSaturation(float val)
    {
        Saturation = val;
        // Displays the value as a percentage: 0.25 shows as "25.00".
        TextSaturation.text = (val * 100).ToString("0.00");
    }

    private void OnValueChangedBrightness(float val)
    {
        Brightness = val;
        TextBrightness.text = (val * 100).ToString("0.00");
    }
}
