/*
 * Maps an EnumSlider's index to the graphics quality setting in both directions: changes write the
 * quality, and Activate moves the slider to the stored quality.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIGFXSettings : GUIPanel 
{
	public Button acceptButton;
	public EnumSlider gfxSlider;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		gfxSlider.onChangedValue += delegate(int index) {
			// The index is cast straight to Quality, so the slider's entry order must match the
			// enum's numeric values.
			Settings.GFXSettings.quality = (Settings.GFXSettings.Quality)index;
		};
    }

	public override void Activate(bool instant = false)
	{
		base.Activate(instant);
		gfxSlider.ChangeValue((int)Settings.GFXSettings.quality);
		
	}

	public override void Deactivate (bool instant = false)
	{
		base.Deactivate (instant);
	}
}
