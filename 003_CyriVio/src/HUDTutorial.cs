using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Steps the zone tutorial (TutorialController): at each step's pause condition the game time stops
/// and the step's tip shows; the tip's release condition (or, without one, the continue button)
/// lets the race go on until the next step's pause condition.
/// </summary>
public class HUDTutorial : GUIPanel
{
	public Text tipText;
	public Button continueButton;

	TutorialBehaviour release;
	TutorialBehaviour run;
	bool paused;

	public override void Awake()
	{
		base.Awake();
		continueButton.SetupOnPress(delegate { if (paused && release != null && release.condition == null) Release(); });
	}

	/// <summary>
	/// The first step pauses at once with its tip.
	/// </summary>
	public void OnStart(TutorialBehaviour firstRelease)
	{
		Activate(true);
		Pause(firstRelease);
	}

	void Pause(TutorialBehaviour releaseBehaviour)
	{
		release = releaseBehaviour;
		run = null;
		paused = true;
		tipText.text = I2.Loc.ScriptLocalization.Get(release.tag);
		continueButton.gameObject.SetActive(release.condition == null);
		TimeController.state = TimeState.PAUSE;
		SingletonBehaviour<HUDView>.instance.state = HUDView.State.TUTORIALPAUSE;
	}

	void Release()
	{
		paused = false;
		tipText.text = string.Empty;
		continueButton.gameObject.SetActive(false);
		TimeController.state = TimeState.NORMAL;
		SingletonBehaviour<HUDView>.instance.state = HUDView.State.INGAME;
		run = TutorialController.nextRunPauseBehaviour;
	}

	void Update()
	{
		if (release == null)
			return;
		if (paused)
		{
			if (release.condition != null && release.condition())
				Release();
		}
		else if (run != null && run.condition != null && run.condition())
			Pause(TutorialController.nextReleasePauseBehaviour);
	}

	public override void Deactivate(bool instant = false)
	{
		base.Deactivate(instant);
		release = run = null;
		paused = false;
	}
}
