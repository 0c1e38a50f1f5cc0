/*
 * Runs the end-of-run summary as a small state machine. Activate maps the gameplay end state to
 * the out-of-life, out-of-time or finished panel. After 1.5 seconds it either exits the game in
 * freestyle mode or moves to the score state. Each set of state switches the main panel, activates
 * a HUD overlay and chooses which of the continue and skip button panels show. Setting the score
 * state can lead on to the time-shift offer.
 */
using GamePlay;
using UnityEngine;
using UnityEngine.UI;

public class GUISummary : GUIPanelSingleton<GUISummary> 
{
	public enum State 
	{
		OUTOFTIME,
		OUTOFLIFE,
		FINISHED,
		SCORE,
		GET_TIMESHIFT_POPUP,
	}
	
	[Header("Main Panels")]
	[MainPanel] public GUIPanel panelOutOfTime;
	[MainPanel] public GUIPanel panelOutOfLife;
	[MainPanel] public GUIPanel panelFinished;
	[MainPanel] public GUIPanel panelScore;
	[MainPanel] public GUIPanel panelTimeShift;

	public GUIPanel continueButtonPanel;
	public Button continueButton;

	public GUIPanel skipButtonPanel;
	public Button skipButton;


	State _state;

	public State state
	{
		get { return _state; }
		set 
		{
			_state = value;
			
			switch (_state) 
			{
				case State.OUTOFTIME:
					ActivateMainPanel(panelOutOfTime);
					break;
				case State.OUTOFLIFE:
					ActivateMainPanel(panelOutOfLife);
					break;
				case State.FINISHED:
					ActivateMainPanel(panelFinished);
					break;
				case State.SCORE:
				// The zone tutorial exits straight away. Returning here skips the HUD and button
				// switches below.
				if (LevelsManager.instance.currentLevel.careerMode == CareerMode.ZONETUTORIAL)
				{
					GameplayController.ExitGame(false);
					return;
				}
					ActivateMainPanel(panelScore);
					var timeshift = panelTimeShift.GetComponent<GUISummaryTimeShift>();
					// When time shift is low and an advert is ready, continue opens the time-shift
					// offer instead of exiting. A successful advert then refills time shift, shows
					// continue, hides skip and rebinds continue to exit.
					if(PlayerResources.timeShift.isLow && timeshift.earnPanel.advertReady)
					{
						continueButton.SetupOnPress(
							() =>
							{
								state = State.GET_TIMESHIFT_POPUP;
							});
						timeshift.earnPanel.onSuccess = () =>
						{
							PlayerResources.timeShift.SetMaxTimeShift();
							continueButtonPanel.Activate(true);
							skipButtonPanel.Deactivate(true);
							timeshift.HideObjectsOnSucces();
							

							continueButton.SetupOnPress(
								() =>
								{
									GameplayController.ExitGame(false);
								});
						};
					}
					else
					{
						continueButton.SetupOnPress(
							() =>
							{
								GameplayController.ExitGame(false);
							});
					}
					break;
				case State.GET_TIMESHIFT_POPUP:
					ActivateMainPanel(panelTimeShift);
					
					skipButtonPanel.Deactivate();
					var getTimeShiftScript = panelTimeShift.GetComponent<GUISummaryTimeShift>();

					getTimeShiftScript.exitButton.SetupOnPress(
						() =>
						{
							GameplayController.ExitGame(false);
						});
					break;
			}
			
			// These two switches run after the main-panel switch for every state except the
			// tutorial score.
			switch (_state) 
			{
				case State.OUTOFTIME:
				case State.OUTOFLIFE:
				case State.FINISHED:
					HUDView.instance.MidBlackness.Activate();
					break;
				case State.SCORE:
				case State.GET_TIMESHIFT_POPUP:
					HUDView.instance.WinkPanel.Activate();
					break;
			}	
			
			switch (_state) 
			{
				case State.OUTOFTIME:
				case State.OUTOFLIFE:
				case State.FINISHED:
					continueButtonPanel.Deactivate();
					skipButtonPanel.Deactivate();
					break;
				case State.SCORE:
					continueButtonPanel.Activate();
					skipButtonPanel.Deactivate();
					break;
				case State.GET_TIMESHIFT_POPUP:
					continueButtonPanel.Deactivate();
					skipButtonPanel.Deactivate();
					break;
			}	
		}
	}

	public override void Activate (bool instant = false)
	{
		base.Activate (instant);

		// Both button panels start hidden, and the state setter below decides which of them to
		// show.
		continueButtonPanel.Deactivate(instant);
		skipButtonPanel.Deactivate(instant);

		// Any gameplay state other than these three leaves the summary state as it was until the
		// delayed score or exit.
		switch (GameplayController.gameplayState)
		{
			
			case GameplayState.ENDOFLIFE:
				state = State.OUTOFLIFE;
				break;
			case GameplayState.ENDOFTIME:
				state = State.OUTOFTIME;
				break;
			case GameplayState.SUCCESS:
				state = State.FINISHED;
				break;
			
		}
		// In freestyle the score screen is never reached, and the run exits after the same 1.5
		// second delay.
		if (CareerModeManager.careerMode == CareerMode.FREESTYLE)
			this.gameObject.InvokeUnscaled(()
				=>{
				GameplayController.ExitGame(false);
			}, 1.5f);
		else
		   this.gameObject.InvokeUnscaled(
				() =>
			{
				

				state = State.SCORE;
			}, 1.5f);
	}

	public override void Deactivate (bool instant = false)
	{
		base.Deactivate (instant);

		DeactivateAllMainPanels (instant);
		panelScore.Deactivate(instant);
		continueButtonPanel.Deactivate(instant);
	}
}
