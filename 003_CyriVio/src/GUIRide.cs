using UnityEngine;
using UnityEngine.UI;
using GamePlay;

/// <summary>
/// The ride panel: the mission chooser (GUIChooseMission) or the custom ride of the chosen level, and
/// the start and continue buttons. Start runs the chosen level's race.
/// </summary>
public class GUIRide : GUIPanelSingleton<GUIRide>
{
	public enum GUIRideState
	{
		CHOOSEMISSION,
		CUSTOMRIDE
	}

	public GUIPanel panelCustomRide;

	public Button startButton;
	public Button continueButton;

	GUIRideState _state = GUIRideState.CHOOSEMISSION;

	/// <summary>
	/// CHOOSEMISSION shows the mission chooser; CUSTOMRIDE hides it and shows the custom ride panel.
	/// </summary>
	public GUIRideState state
	{
		get { return _state; }
		set
		{
			_state = value;
			if (value == GUIRideState.CHOOSEMISSION)
			{
				panelCustomRide.Deactivate(false);
				GUIPanelSingleton<GUIChooseMission>.instance.Activate(false);
			}
			else
			{
				GUIPanelSingleton<GUIChooseMission>.instance.Deactivate(false);
				panelCustomRide.Activate(false);
				ShowContinueButton(false);
			}
		}
	}

	public override void Awake()
	{
		base.Awake();
		GUtilities.SetupButtonOnClick(startButton, StartRide);
	}

	public override void Activate(bool instant = false)
	{
		base.Activate(instant);
		state = GUIRideState.CHOOSEMISSION;
	}

	/// <summary>
	/// Shows the start button, and the continue button only when asked.
	/// </summary>
	public void ShowContinueButton(bool showContinue)
	{
		GUtilities.ShowHideButton(startButton, GTweenAct.SHOW, false);
		GUtilities.ShowHideButton(continueButton, showContinue ? GTweenAct.SHOW : GTweenAct.DEACTIVATE, false);
	}

	public void HideStartAndContinueButton(bool instant)
	{
		GUtilities.ShowHideButton(startButton, GTweenAct.DEACTIVATE, instant);
		GUtilities.ShowHideButton(continueButton, GTweenAct.DEACTIVATE, instant);
	}

	/// <summary>
	/// Runs the chosen level when it is unlocked: it becomes the current level, its mode the career
	/// mode, and the race loads through the loading scene.
	/// </summary>
	public void StartRide()
	{
		Level level = LevelsManager.instance.currentLevel;
		if (level == null || !level.unlocked)
			return;
		LevelsManager.instance.currentLevel = level;
		CareerModeManager.careerMode = level.careerMode;
		SingletonBehaviour<ScenesController>.instance.LoadGameplayScene();
	}
}
