/*
 * Edits the suspension geometry of the car currently shown, through six sliders. Activate finds
 * the geometry component under carChooser.actual, loads its uniform values into the sliders and
 * shifts the menu camera. Each slider listener then writes its value back and calls Refresh, so
 * the car updates on every drag step. Deactivate returns the camera offset to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIStanceWorks : GUIPanelSingleton<GUIStanceWorks>
{
    /// <summary>
    /// Set on each Activate. Listeners dereference it, so no slider may change before the first
    /// activation.
    /// </summary>
    private CC_SusspensionGeometry susspension;

    public Slider sliderTireWidth;
    public Slider sliderTireDiemeter;
    public Slider sliderRimDiemeter;
    public Slider sliderNegativeCamber;
    public Slider sliderNegativeCamberBalance;
    public Slider sliderSusspensionHeight;

    public override void Activate(bool instant)
    {
        base.Activate(instant);

        susspension = SingletonBehaviour<GUIManager>.instance.carChooser.actual.GetComponentInChildren<CC_SusspensionGeometry>();
        // Setting a slider's value fires its listener once Start has added them, which writes the
        // value back and refreshes. Unassigned sliders are skipped, as in Start.
        if (sliderTireWidth)
            sliderTireWidth.value = susspension.parametrs.tireWidth.uniformValue;
        if (sliderTireDiemeter)
            sliderTireDiemeter.value = susspension.parametrs.tireDiemeter.uniformValue;
        if (sliderRimDiemeter)
        {
            // Minimum first, maximum second: the slider spans five units above
            // tireMinDiemeterOnRim.
            sliderRimDiemeter.minValue = susspension.parametrs.tireMinDiemeterOnRim;
            sliderRimDiemeter.maxValue = sliderRimDiemeter.minValue + 5;
            // Maps the stored value v to v * 5 - 2.5, so 0.7 gives 1.0. OnValueChangedRimDiemeter
            // reverses this mapping.
            sliderRimDiemeter.value = susspension.parametrs.rimDiemeter.uniformValue * 5 - 2.5f;
        }
        if (sliderNegativeCamber)
            sliderNegativeCamber.value = susspension.parametrs.negativeCamber.uniformValue;
        if (sliderNegativeCamberBalance)
            sliderNegativeCamberBalance.value = susspension.parametrs.negativeCamberBalance.uniformValue;
        if (sliderSusspensionHeight)
            sliderSusspensionHeight.value = susspension.parametrs.susspensionHeight.uniformValue;

        // Deactivate undoes this -0.25 offset by setting it back to 0.
        SingletonBehaviour<MenuCameraControler>.instance.Offset(-0.25f, instant, 0, 1);
    }

    public override void Deactivate(bool instant)
    {
        base.Deactivate(instant);

        SingletonBehaviour<MenuCameraControler>.instance.Offset(0, instant, 0.25f, 1);
    }

    public override void Start()
    {
        base.Start();
        // Listeners are added only for assigned sliders, matching the checks in Activate.
        if (sliderTireWidth)
            sliderTireWidth.onValueChanged.AddListener(OnValueChangedTireWidth);
        if (sliderTireDiemeter)
            sliderTireDiemeter.onValueChanged.AddListener(OnValueChangedTireDiemeter);
        if (sliderRimDiemeter)
            sliderRimDiemeter.onValueChanged.AddListener(OnValueChangedRimDiemeter);
        if (sliderNegativeCamber)
            sliderNegativeCamber.onValueChanged.AddListener(OnValueChangedNegativeCamber);
        if (sliderNegativeCamberBalance)
            sliderNegativeCamberBalance.onValueChanged.AddListener(OnValueChangedNegativeCamberBalance);
        if (sliderSusspensionHeight)
            sliderSusspensionHeight.onValueChanged.AddListener(OnValueChangedSusspensionHeight);
    }

    private void OnValueChangedTireWidth(float val)
    {
        susspension.parametrs.tireWidth.uniformValue = val;
        susspension.Refresh();
    }

    private void OnValueChangedTireDiemeter(float val)
    {
        susspension.parametrs.tireDiemeter.uniformValue = val;
        susspension.Refresh();
    }

    private void OnValueChangedRimDiemeter(float val)
    {
        Debug.Log("" + val + "     " + (val + 2.5f) / 5.0f + "       " + susspension.parametrs.tireMinDiemeterOnRim);
        // Reverses the mapping used in Activate: a slider value of 1.0 stores (1.0 + 2.5) / 5 =
        // 0.7.
        susspension.parametrs.rimDiemeter.uniformValue = (val + 2.5f) / 5.0f;
        susspension.Refresh();
    }

    private void OnValueChangedNegativeCamber(float val)
    {
        susspension.parametrs.negativeCamber.uniformValue = val;
        susspension.Refresh();
    }

    private void OnValueChangedNegativeCamberBalance(float val)
    {
        susspension.parametrs.negativeCamberBalance.uniformValue = val;
        susspension.Refresh();
    }

    private void OnValueChangedSusspensionHeight(float val)
    {
        susspension.parametrs.susspensionHeight.uniformValue = val;
        susspension.Refresh();
    }
}
