/*
 * Edits three GameplayController.autoCam parameters through sliders, storing each as a fraction of
 * its slider's maxValue and saving after every change. The accept and reset buttons are wired only
 * when they are assigned. Activate copies the camera's current values into the sliders, which also
 * fires the listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUICameraSettings : GUIPanel {
	public Button acceptButton;
	public Button resetButton;
	[Header("Camera settings")]
	public Slider cameraTilt;
	public Slider cameraHeight;
	public Slider cameraZoom;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		// Both buttons are optional, so a prefab without them still gets working sliders.
		if(acceptButton != null)
		{
			acceptButton.SetupOnPress(delegate {
				GUIPanelSingleton<GUIPause>.instance.SwitchToSettingsPanel(false);
				GameplayController.autoCam.SaveSettings();
			});
		}
		if(resetButton != null)
		{
			resetButton.SetupOnPress(delegate {
				// The values are reset first. Activate then pushes them into the sliders, whose
				// listeners save each one before the explicit save below.
				GameplayController.autoCam.ResetSettings();
				Activate();
				GameplayController.autoCam.SaveSettings();
			});
		}
		cameraTilt.onValueChanged.AddListener(
			delegate(float value) 
			{
				// For example, a tilt slider at 30 of maxValue 60 gives pivotX 0.5.
				GameplayController.autoCam.pivotX = value / cameraTilt.maxValue;
				GameplayController.autoCam.SaveSettings();
			}
		);
		cameraHeight.onValueChanged.AddListener(
			delegate(float value) 
			{
				GameplayController.autoCam.yOffset = value / cameraHeight.maxValue;			
				GameplayController.autoCam.SaveSettings();
			}
		);
		cameraZoom.onValueChanged.AddListener(
			delegate(float value) 
			{
				GameplayController.autoCam.zOffset = value / cameraZoom.maxValue;
				GameplayController.autoCam.SaveSettings();
			}
		);
	}

	public override void Activate (bool instant = false)
	{
		base.Activate (instant);
		// These are the inverse mappings, so pivotX 0.5 with maxValue 60 puts the slider at 30.
		cameraTilt.value = cameraTilt.maxValue * GameplayController.autoCam.pivotX;
		cameraHeight.value = cameraHeight.maxValue * GameplayController.autoCam.yOffset;
		cameraZoom.value = cameraZoom.maxValue * GameplayController.autoCam.zOffset;
	}

	public override void Deactivate (bool instant = false)
	{
		base.Deactivate (instant);
	}
}
