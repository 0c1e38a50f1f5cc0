/*
 * Binds two sliders to the stored sound and music volumes, and wires the back button to leave
 * settings by the route for the current scene. Start registers listeners that write each slider
 * change back. Activate reloads both sliders from the stored values each time the panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIAudioSettings : GUIPanel {
	public Button backButton;
	[Header("Volume settings")]
	public Slider audioVolume;
	public Slider musicVolume;

	public override void Awake()
	{
		base.Awake ();
	}

	public override void Start()
	{
		base.Start();
		backButton.SetupOnPress(delegate {
			if (ScenesController.isMainMenu)
				GUIManager.instance.BackAction();
			else
			GUIPanelSingleton<GUIPause>.instance.SwitchToSettingsPanel(false);
		});
		audioVolume.onValueChanged.AddListener(
			delegate(float value) 
			{
				// The volume is stored as a fraction of the slider's maxValue, 0..1 when minValue
				// is 0. For example, 5 on a slider with maxValue 10 stores 0.5.
				Settings.Audio.audioVolume = value / audioVolume.maxValue;
			}
		);
		musicVolume.onValueChanged.AddListener(
			delegate(float value) 
			{
				Settings.Audio.musicVolume = value / musicVolume.maxValue;
			}
		);
	}

	public override void Activate (bool instant = false)
	{
		base.Activate (instant);
		// This is the inverse of the listener: 0.5 with maxValue 10 sets 5. Assigning value raises
		// onValueChanged, which writes the same fraction back.
		audioVolume.value = audioVolume.maxValue * Settings.Audio.audioVolume;
		musicVolume.value = musicVolume.maxValue * Settings.Audio.musicVolume;
	}

	public override void Deactivate (bool instant = false)
	{
		base.Deactivate (instant);
	}
}
