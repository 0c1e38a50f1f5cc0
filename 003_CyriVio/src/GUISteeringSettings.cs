/*
 * Edits steering settings through three enum sliders for steering mode, gearbox and extra tilt,
 * and two float sliders for sensitivities mapped linearly. Each control sits on its own sub-panel,
 * hidden instantly in Awake. UpdatePanelsVisable shows or hides the sub-panels from the current
 * settings, so each enum change reshapes the visible controls. Activate refreshes visibility, then
 * loads every slider from the settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUISteeringSettings : GUIPanel 
{
    public EnumSlider stearingSlider;
    public EnumSlider useExtraTiltSlider;
    public EnumSlider gearboxSlider;
    public Slider joySensitivitySlider;
    public Slider accelerationSensitivitySlider;

    public override void Awake()
    {
        base.Awake();
        // The sub-panels start hidden without animation, and nothing appears before the first
        // Activate.
        stearingSlider.GetPanel().Deactivate(instant: true);
        useExtraTiltSlider.GetPanel().Deactivate(instant: true);
        gearboxSlider.GetPanel().Deactivate(instant: true);
        joySensitivitySlider.GetPanel().Deactivate(instant: true);
        accelerationSensitivitySlider.GetPanel().Deactivate(instant: true);
    }

    public override void Start()
    {
        base.Start();
        stearingSlider.onChangedValue += delegate (int u) {
            // The index is cast straight to the enum, so slider entry order must match its numeric
            // values. The same holds for the two handlers below.
            Settings.StearingSettings.stearingMode = (StearingMode)u;
            UpdatePanelsVisable();
        };
        gearboxSlider.onChangedValue += delegate (int u) {
            Settings.StearingSettings.gearsShiftingMode = (GearsShiftingMode)u;
            UpdatePanelsVisable();
        };
        useExtraTiltSlider.onChangedValue += delegate (int u) {
            Settings.StearingSettings.additiveAccelerationMode = (AdditiveAccelMode)u;
            UpdatePanelsVisable();
        };
        
        joySensitivitySlider.onValueChanged.AddListener(ChangeJoySensitivity);
        accelerationSensitivitySlider.onValueChanged.AddListener(ChangeAccelerationSensitivity);
    }

    void ChangeJoySensitivity(float u)
    {
        // Slider 0 gives 0.5, 10 gives 2.0 and 20 gives 3.5.
        Settings.StearingSettings.joySensitivity = (u/20f)* 3f + 0.5f;
    }

    void ChangeAccelerationSensitivity(float u)
    {
        // Slider 0 gives 0.5, 10 gives 1.0 and 20 gives 1.5.
        Settings.StearingSettings.accelerationSensitivity = (u / 20f) + 0.5f ;
    }

    public override void Activate(bool instant = false)
    {
        base.Activate(instant);
        // Visibility is computed from the stored settings before the slider values are pushed in.
        UpdatePanelsVisable(instant);
        stearingSlider.value =(int)Settings.StearingSettings.stearingMode;
        gearboxSlider.value = (int)Settings.StearingSettings.gearsShiftingMode;
        useExtraTiltSlider.value = (int)Settings.StearingSettings.additiveAccelerationMode;
        // This is the inverse of ChangeJoySensitivity: 2.0 gives 20 * 1.5 / 3 = 10. Setting value
        // fires the listener, which writes the same sensitivity back.
        joySensitivitySlider.value = 20f * (Settings.StearingSettings.joySensitivity - 0.5f) / 3f;
        // This is the inverse of ChangeAccelerationSensitivity: 1.0 gives 10.
        accelerationSensitivitySlider.value = 20f * (Settings.StearingSettings.accelerationSensitivity - 0.5f);
    }

    void UpdatePanelsVisable(bool instant = false)
    {
        
        // The acceleration sensitivity control follows the useAcceleration setting.
        if (Settings.StearingSettings.useAcceleration)
            accelerationSensitivitySlider.GetPanel().Activate(instant);
        else
            accelerationSensitivitySlider.GetPanel().Deactivate(instant);

        
        // ONLY_ACCEL hides the extra tilt and joystick sensitivity controls. Every other mode
        // shows them.
        if (Settings.StearingSettings.stearingMode == StearingMode.ONLY_ACCEL)
        {
            useExtraTiltSlider.GetPanel().Deactivate(instant);
            joySensitivitySlider.GetPanel().Deactivate(instant);
        }
       
        else
        {
           
            useExtraTiltSlider.GetPanel().Activate(instant);
            joySensitivitySlider.GetPanel().Activate(instant);
        }
           

        // The steering mode and gearbox controls are shown whenever visibility is updated.
        stearingSlider.GetPanel().Activate(instant);
        gearboxSlider.GetPanel().Activate(instant);
    }

    public override void Deactivate(bool instant = false)
    {
        base.Deactivate(instant);
        // All five sub-panels are hidden with this panel.
        stearingSlider.GetPanel().Deactivate(instant);
        useExtraTiltSlider.GetPanel().Deactivate(instant);
        gearboxSlider.GetPanel().Deactivate(instant);
        joySensitivitySlider.GetPanel().Deactivate(instant);
        accelerationSensitivitySlider.GetPanel().Deactivate(instant);
    }

}
