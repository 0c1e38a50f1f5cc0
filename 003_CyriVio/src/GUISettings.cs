/*
 * Opens and closes the settings container together with its in-game settings panel. It moves the
 * menu camera offset to -0.6 when shown and back to 0 when hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUISettings : GUIPanelSingleton<GUISettings>
{
	[SerializeField]
	GUISettingsInGame _settingsPanel;

	public override void Awake () 
	{
        base.Awake();
	}

	public override void Activate(bool instant = false) {
		base.Activate(instant);
		// The inner panel follows this panel's instant flag, so both animate or snap together.
		_settingsPanel.Activate(instant);
		MenuCameraControler.instance.Offset(-.6f, instant, 0f, 2);
		
	}
	public override void Deactivate(bool instant = false) {
		base.Deactivate(instant);
		_settingsPanel.Deactivate(instant);
		MenuCameraControler.instance.Offset(0, instant, .25f, 2);
	}
}
