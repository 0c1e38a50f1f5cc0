using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race's pause panel (HUDView's PausePanel): resume, restart, settings (camera, audio, ...,
/// GUISettingsInGame) and exit. Game time stays stopped while it is open (GameplayController.Pause).
/// </summary>
public class GUIPause : GUIPanelSingleton<GUIPause>
{
	[MainPanel] public GUIPanel mainPanel;
	[MainPanel] public GUIPanel settingsPanel;

	public Button resumeButton;
	public Button restartButton;
	public Button settingsButton;
	public Button exitButton;

	public override void Start()
	{
		base.Start();
		resumeButton.SetupOnPress(delegate { GameplayController.Resume(); });
		restartButton.SetupOnPress(delegate { GameplayController.Restart(); });
		settingsButton.SetupOnPress(delegate { GoToSettings(); });
		exitButton.SetupOnPress(delegate { GameplayController.ExitGame(true); });
	}

	public override void Activate(bool instant = false)
	{
		base.Activate(instant);
		SwitchToMainPanel(true);
	}

	public void SwitchToMainPanel(bool instant)
	{
		ActivateMainPanel(mainPanel, instant);
	}

	public void SwitchToSettingsPanel(bool instant)
	{
		ActivateMainPanel(settingsPanel, instant);
	}

	public void GoToSettings()
	{
		SwitchToSettingsPanel(false);
	}
}
