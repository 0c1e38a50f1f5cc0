/*
 * Tabbed settings screen. The toggle group's selected index is cast to Settings.SettingsType, and
 * assigning state shows the matching sub-panel through ActivateMainPanel. Activate opens on AUDIO
 * in the main menu and on CAMERA in game, syncing the toggle without animation. The back button
 * leaves through GUIManager in the main menu and returns to the pause panel otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUISettingsInGame : GUIPanelSingleton<GUISettingsInGame>
{
	public Button backButton;
	
	Settings.SettingsType _state;
	public Settings.SettingsType state 
	{
		get {
			return _state;
		}
		// The value is stored in every case, but MISC and unlisted values call no
		// ActivateMainPanel, so the previously shown sub-panel stays.
		set {
			_state = value;
			switch (value)
			{
				case Settings.SettingsType.CAMERA: 
					base.ActivateMainPanel(cameraSettingsPanel);
					break;
				case Settings.SettingsType.AUDIO: 
					base.ActivateMainPanel(audioSettingsPanel);
					break;
				case Settings.SettingsType.GFX: 
					base.ActivateMainPanel(gfxSettingsPanel);
					break;
				case Settings.SettingsType.STEARING: 
					base.ActivateMainPanel(stearingSettingsPanel);
					break;
				case Settings.SettingsType.MISC: 
					break;
				case Settings.SettingsType.LANGUAGE:
					base.ActivateMainPanel(languageSettingsPanel);
					break;
				default: 
					break;
			}
		}
	}

	[MainPanel]
	public GUIPanel cameraSettingsPanel;
	[MainPanel]
	public GUIPanel audioSettingsPanel;
	[MainPanel]
	public GUIPanel gfxSettingsPanel;
	[MainPanel]
	public GUIPanel stearingSettingsPanel;
	[MainPanel]
	public GUIPanel languageSettingsPanel;

	/// <summary>
	/// The "st" indexes double as SettingsType values through the cast in onSelect. Each index must
	/// equal the numeric value of the type it opens, and index 4 has no toggle here.
	/// </summary>
	[AutoGToogleGroupSetup("st")]
	AutoGToggleGroup autoGToogleGroupSettings = new AutoGToggleGroup();
	[Header("Toggles")]
	[AutoGToogleIndexer("st", 0)]
	public GToggle TCameraSettings;

	[AutoGToogleIndexer("st", 1)]
	public GToggle TAudioSettings;
	[AutoGToogleIndexer("st", 2)]
	public GToggle TGfxSettings;
	[AutoGToogleIndexer("st", 3)]
	public GToggle TStearingSettings;
	[AutoGToogleIndexer("st", 5)]
	public GToggle TLanguageSettings;


	public override void Awake()
	{
		base.Awake();
		AutoGToogleGroupSetup.Setup(this);
		// The handler is assigned after Setup has built the group from the attributed fields.
		autoGToogleGroupSettings.onSelect = delegate(int value) {
			state = (Settings.SettingsType)value;
        };
	}



	public override void Start()
	{
		base.Start();
		backButton.SetupOnPress(delegate {
			// The main menu has no pause panel: there back leaves the settings.
			if (ScenesController.isMainMenu)
				GUIManager.instance.BackAction();
			else
			GUIPanelSingleton<GUIPause>.instance.SwitchToMainPanel(false);
		});
    }
	
	public override void Activate (bool instant = false)
	{
		base.Activate (instant);
		// Instant is on only around this first Select, so opening snaps to the start tab while
		// later user clicks animate.
		autoGToogleGroupSettings.instant = true;
		// Assigning state shows the sub-panel. Select then moves the toggle to the same index.
		state = ScenesController.isMainMenu ? Settings.SettingsType.AUDIO : Settings.SettingsType.CAMERA;// trick to show first 
		Debug.Log("SELECT: " + state);
		autoGToogleGroupSettings.Select((int)state);
		autoGToogleGroupSettings.instant = false;
	}
	
	public override void Deactivate(bool instant = false) {
		base.Deactivate(instant);
		
	}
}
