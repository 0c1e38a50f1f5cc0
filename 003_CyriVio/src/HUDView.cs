/*
 * Holds the in-race HUD and switches its panels through a small state machine. Setting state
 * activates and deactivates the pause, summary, game, wink and steering panels. START, RESTART and
 * RESUME all collapse to INGAME. EXIT chooses between a rate prompt, an interstitial ad and going
 * straight to the main menu scene. Each frame, Update feeds the time left from PointsCollector
 * into TimeLeft100Sec, which redraws the digits and tip only when the hundredths value changes.
 * Awake sets the speed unit from preferences, initialises and hides every direct child panel, and
 * wires the pause, camera and tutorial exit buttons.
 */
using GamePlay;
using UnityEngine;
using UnityEngine.UI;

public class HUDView : SingletonBehaviour<HUDView>
{
	public enum State
	{
		START,
		RESTART,
		INGAME,
		PAUSE,
		TUTORIALPAUSE,
		RESUME,
		SUMMARY,
		EXIT
	}

	[Header("Panels")]
	public GUIPanel GamePanel;
	public GUIPanel PausePanel;
	public GUIPanel SummaryPanel;
	public GUIPanel StearingOptionsControllerPanel;

	[Header("Winks")]
	public GUIPanel WinkPanel;
	public GUIPanel MidBlackness;

	[Header("HUD Objects")]
	public GameObject HudsRoot;
	public HUDBars hudBars;
	public HUDCountingPanel hudCountingPanel;
	public HUDRanks hudRanks;
	public HUDScore hudScore;
	public HUDTachometer hudTachometer;
	public GUIPanel checkpoint;

	[Header("Buttons")]
	public Button pauseButton;
	public Button cameraButton;
	public Button tutorialExit;

	[Header("Tutorial Hud")]
	public HUDTutorial hudTutorial;
	private CareerMode _careerMode;
	private State _state = State.INGAME;

	[Header("Time")]
	public NumberDigitPanel _timeDigitPanel;
	public GUIFastFadeout _timeAdd;
	public GUIFadeOutIn timeShitTip;

	[Header("Colors")]
	public Color LifeDropColor;
	public Color LifeRecoverColor;
	public Color LifeProtectorColor;
	public Color DriftColor;
	public Color DriftEndColor;
	private SpeedLocalization _speedLocalization = SpeedLocalization.KMPH;
	/// <summary>
	/// A negative start, so the first non-negative time passes the equality check and is drawn.
	/// </summary>
	private int _timeLeft100Sec = -1000;

	public State state
	{
		get { return _state; }
		set
		{
			_state = value;
			switch (_state)
			{
				case State.PAUSE:
					SummaryPanel.Deactivate();
					GamePanel.Deactivate();
					WinkPanel.Deactivate();
					PausePanel.Activate();
					StearingOptionsControllerPanel.Deactivate();
					break;

				case State.SUMMARY:
					PausePanel.Deactivate();
					GamePanel.Deactivate();
					SummaryPanel.Activate(0.25f);
					StearingOptionsControllerPanel.Deactivate();
					break;

				case State.START:
				case State.RESTART:
				case State.INGAME:
				case State.RESUME:
					// Only START in track mode sets the life bar to initiation; this check runs
					// before _state is overwritten.
					if (_state == State.START && CareerModeManager.careerMode == CareerMode.TRACK)
					{
						hudBars.lifeBarPanel.SwitchLifeInfo(LifeState.INICIATION);
					}

					// Every entry state is stored as INGAME, so the getter never returns START,
					// RESTART or RESUME.
					_state = State.INGAME;

					PausePanel.Deactivate();
					SummaryPanel.Deactivate();
					WinkPanel.Deactivate();
					GamePanel.Activate(0.15f);
					StearingOptionsControllerPanel.Activate(0.15f);
					break;

				case State.EXIT:
				{
					bool showRateMeOrAd = false;
					bool showRateMe = SingletonBehaviour<UnirateManager>.instance.ShouldShowRateMe();

					bool ad = SingletonBehaviour<AdsManager>.instance.IsInterstitialAvailable();

					if (ad && !showRateMe)
					{
						// An ad needs all of the following: one is available, no rate prompt is
						// due, more than 80 seconds have passed since the last rewarded video,
						// more than two gameplays have been played, and a one-in-three roll
						// succeeds. Any purchased pack cancels it.
						if ((Time.realtimeSinceStartup - GUIEarnVideoPanel.lastTimeWatchedSomeVideo > 80)
						    && GameplayController.numberOfGameplays > 2
						    && UnityEngine.Random.value < 0.3333f)
						{
							showRateMeOrAd = true;
						}

						showRateMeOrAd &= !ShopManager.any_pack_purchuased;
					}

					if (showRateMe)
					{
						UniRate.Instance.PromptIfNetworkAvailable();
					}

					// Without an ad, time returns to normal and the menu loads at once; with one,
					// the same runs in the ad callback whatever its success flag.
					if (!ad || !showRateMeOrAd)
					{
						TimeController.state = TimeState.NORMAL;
						SingletonBehaviour<ScenesController>.instance.LoadMainMenuScene();
					}
					else if (showRateMeOrAd)
					{
						AdsManager.instance.ShowInterstitial(delegate(bool success)
						{
							{
								TimeController.state = TimeState.NORMAL;
								SingletonBehaviour<ScenesController>.instance.LoadMainMenuScene();
							}
						});
					}
					break;
				}
			}
			
			// Any state other than INGAME hides the counter and the checkpoint. INGAME shows the
			// checkpoint outside freestyle and the counter only during warm-up.
			if (state != State.INGAME)
			{
				hudCountingPanel.Deactivate();
				checkpoint.Deactivate();
			}
			else
			{
				checkpoint.SetActive(careerMode != CareerMode.FREESTYLE);
				hudCountingPanel.SetActive(GameplayController.gameplayState == GameplayState.WARMUP);
			}

			// MidBlackness is left alone in SUMMARY and PAUSE, shown in TUTORIALPAUSE and hidden
			// otherwise.
			if (state != State.SUMMARY && state != State.PAUSE)
			{
				MidBlackness.SetActive(state == State.TUTORIALPAUSE);
			}
		}
	}

	public SpeedLocalization speedLocalization
	{
		get { return _speedLocalization; }

		set
		{
			// The chained assignment keeps the tachometer's unit equal to the stored one.
			hudTachometer.speedLocalization = _speedLocalization = value;
		}
	}

	public CareerMode careerMode
	{
		get { return _careerMode; }
		set
		{
			// Likewise keeps hudBars' career mode in step.
			_careerMode = hudBars.careerMode = value;
		}
	}

	public int TimeLeft100Sec
	{
		set
		{
			if (_timeLeft100Sec == value)
				return;

			_timeLeft100Sec = _timeDigitPanel.value = value;

			bool timeShiftIsActivated = GamePlay.PlayerResources.timeShift.TimeShiftIsActivated;
			// Below 1000 hundredths (10 seconds) the digits warn and the tip shows, unless time
			// shift is active; otherwise the freeze colour marks active time shift.
			bool attention = (value < 1000 && !timeShiftIsActivated);
			if (attention)
			{
				_timeDigitPanel.useAttencion = true;
				_timeDigitPanel.useFreenzColor = false;

				timeShitTip.Show(false);
			}
			else
			{
				timeShitTip.Hide();
				_timeDigitPanel.useAttencion = false;
				_timeDigitPanel.useFreenzColor = timeShiftIsActivated;
			}
		}
	}

	public int TimeAdd
	{
		set
		{
			string timeLabel = I2.Loc.ScriptLocalization.Get("gameplay/czas");
			// For example, value 5 produces the label followed by " +5s", passed with 10 as the
			// first argument.
			_timeAdd.Run(10f, timeLabel + " +" + value + "s");
		}
	}

	private void Awake()
	{
		// The "kmph" preference maps true to KMPH and false to MPH.
		speedLocalization = AiUtilities.Preffs.GetBool("kmph", true) ? SpeedLocalization.KMPH : SpeedLocalization.MPH;
		// Only direct children with a GUIPanel are initialised and hidden; deeper panels are not
		// visited.
		int count = transform.childCount;
		for (int i = 0; i < count; ++i)
		{
			GUIPanel panel = transform.GetChild(i).GetComponent<GUIPanel>();
			if (panel != null)
			{
				panel.InitAndHide();
			}
		}
		pauseButton.SetupOnPress(delegate { GameplayController.Pause(); });
		// Pauses first, then opens the pause screen's settings page.
		cameraButton.SetupOnPress(delegate { GameplayController.Pause(); GUIPause.instance.GoToSettings(); });
		tutorialExit.SetupOnPress(delegate { GameplayController.ExitGame(); });
	}

	private void UpdateTimeInfo(float time)
	{
		// Rounds up to whole hundredths: 9.991 seconds becomes 1000 and gives no warning, while
		// 9.99 becomes 999 and warns.
		TimeLeft100Sec = (int)System.Math.Ceiling(time * 100);
	}

	private void Update()
	{
		if (PointsCollector.instance != null)
		{
			UpdateTimeInfo(PointsCollector.instance.TimeLeft);
		}
	}

	public void InstantReset()
	{
		HudsRoot.gameObject.SetActive(true);
		PausePanel.Deactivate(true);
		SummaryPanel.Deactivate(true);
		WinkPanel.Deactivate(true);
		StearingOptionsControllerPanel.Deactivate(true);
		hudCountingPanel.Deactivate(true);
		hudTutorial.Deactivate(true);
		(SummaryPanel as GUISummary).panelScore.Deactivate(true);
	}
}
