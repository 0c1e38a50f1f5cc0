/*
 * Drives the mission-selection screen: a mode toggle group picks one of four career panels, and
 * picking a level fills the shared level-info panel and decides which unlock offers and ride
 * panels appear. Each Activate restores the mode from CareerModeManager.careerMode, then
 * OnSwitchMode syncs the toggles, writes the mode back to CareerModeManager and shows the matching
 * panel. Later toggle clicks go through the currentMode setter, which runs OnSwitchMode again.
 * OnSelectedLevel stores the chosen level in LevelsManager, and the continue and leaderboard
 * handlers read it back, so both do nothing until a level has been selected.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;
using System;
using GamePlay;
using Random = UnityEngine.Random;
using AIUnityTools;

public class GUIChooseMission : GUIPanelSingleton<GUIChooseMission>
{
    [Header("Icons Prefabs")]
    public GUILevelIcon icon_freestyle;
    public GUILevelIcon icon_track;
    public GUILevelIcon icon_zone;
    public GUILevelIcon icon_tutorial;

    [Header("List objects")]
    public RectTransform separator;
    public Text seasonBeginList;
    public GUISeasonListEnd seasonEndList;
    public GameObject prefabsRoot;

    [Header("Unlocking options")]
    public GUIEarnVideoPanel panelEarnByVideo;

    public GUIPanel panelPermanentlyUnlockAllFreeroams;

    public Button buttonBuyRidePack;
    public Text cachForRidePack;

    [Header("Level Information")]

    public GUIPanel panelRidesAvailable_continue;
    public GUIPanel panelRidesAvailable_start;

    public Button leaderboardButton;

    [Header("Level Info Values")]
    public Text[] textFreeRidesAvailable;

    [Header("Mode Toggles")]

    [AutoGToogleIndexerAttribute("md", (int)GamePlay.CareerMode.FREESTYLE)]
    public GToggle toggleFreestyle;

    [AutoGToogleIndexerAttribute("md", (int)GamePlay.CareerMode.ZONE)]
    public GToggle toggleZones;

    [AutoGToogleIndexerAttribute("md", (int)GamePlay.CareerMode.TRACK)]
    public GToggle toggleTracks;

    [AutoGToogleIndexerAttribute("md", (int)GamePlay.CareerMode.TOURNAMENT)]
    public GToggle togglesTournaments;

    [Header("Career Panels")]
    [MainPanel]
    public GUIPanel panelFreeStyle;

    [MainPanel]
    public GUIPanel panelZones;

    [MainPanel]
    public GUIPanel panelTracks;

    [MainPanel]
    public GUIPanel panelTournaments;

    [Space(10)]

    public GUILevelInfo levelInfo;

    /// <summary>
    /// Bound to the four toggles tagged "md" by AutoGToogleGroupSetup.Setup in Awake; each toggle's
    /// index is its CareerMode value cast to int, so onSelect hands back a value that casts
    /// straight to CareerMode.
    /// </summary>
    [System.NonSerialized]
    [AutoGToogleGroupSetup("md")]
    public AutoGToggleGroup modeGToogleGroup = new AutoGToggleGroup();

    /// <summary>
    /// Activate overwrites this before its own mode switch, so the initial ZONE matters only if the
    /// setter is used earlier.
    /// </summary>
    private GamePlay.CareerMode _currentMode = GamePlay.CareerMode.ZONE;

    /// <summary>
    /// True only until the first Activate finishes; it is passed to ActivateMainPanel and used as
    /// the instant flag when Activate hides the unlock-all panel, so those steps behave differently
    /// on the very first opening.
    /// </summary>
    private bool firstActivateMark = true;

    public GamePlay.CareerMode currentMode
    {
		get
		{
            return _currentMode;
		}
		// Assigning always reruns OnSwitchMode, even for the current value; Activate writes the
		// backing field directly so the switch runs once, with its own instant flag.
		set
		{
            _currentMode = value;
            OnSwitchMode();
        }
	}

	public override void Awake()
	{
		base.Awake();
        prefabsRoot.SetActive(false);

        AutoGToogleGroupSetup.Setup(this);

        // Toggle clicks route through the currentMode setter, so each selection switches panels
        // and updates CareerModeManager.
        modeGToogleGroup.onSelect = (int enumValue) =>
        {
            currentMode = (GamePlay.CareerMode)enumValue;
        };

        leaderboardButton.onClick.AddListener(OnLeaderboardClick);
    }

    /// <summary>
    /// Does nothing unless a level has been stored by OnSelectedLevel.
    /// </summary>
    private void OnClickContinue()
    {
        if (LevelsManager.instance.currentLevel != null)
        {
                var setCustomRide = new System.Action(() =>{ GUIPanelSingleton<GUIRide>.instance.state = GUIRide.GUIRideState.CUSTOMRIDE; });
                setCustomRide();
                GUIManager.instance.PushAction(setCustomRide);
        }
    }

	void OnLeaderboardClick()
	{
		if(LevelsManager.instance.currentLevel != null)
		{
            SocialManager.ShowLeaderboard(LevelsManager.instance.currentLevel);
		}
	}
    /// <summary>
    /// Refreshes the level panel for one level; a null level just hides levelInfo. The branches are
    /// checked in order and the first matching flag wins: a level that is both unlockedByFreeRides
    /// and unlocked gets the free-ride counters, and tutorial or reputation-unlocked levels skip
    /// every offer. The continue button is wired to OnClickContinue before the branches decide
    /// which ride buttons GUIRide shows.
    /// </summary>
    public void OnSelectedLevel(GamePlay.Level level)
    {
        GamePlay.LevelsManager.instance.LoadPreviousLockedLevelsNumbers();

        if (level != null)
        {
            levelInfo.Activate();
            levelInfo.Setup(level);

            GUtilities.SetupButtonOnClick(GUIPanelSingleton<GUIRide>.instance.continueButton, OnClickContinue);

            GUIPanelSingleton<GUIRide>.instance.ShowContinueButton(false);

            // Recorded before the branches so OnClickContinue, OnLeaderboardClick and later mode
            // switches see this level even when its panel offers nothing.
            CareerModeManager.careerMode = level.careerMode;
            LevelsManager.instance.currentLevel = level;

            // Only freestyle levels touch the unlock-all panel; for other levels it keeps the
            // state left by the last mode switch or Activate.
            if (level is FreestyleLevel)
            {
                if (FreestyleLevel.unlockedAll)
                    panelPermanentlyUnlockAllFreeroams.Deactivate();
                else
                    panelPermanentlyUnlockAllFreeroams.Activate();
            }

            if (level.isTutorial || level.unlockedByRep)
            {
                buttonBuyRidePack.GetComponent<GUIPanel>().Deactivate();
                panelEarnByVideo.Deactivate();
                panelRidesAvailable_continue.SetActive(false, false);
                panelRidesAvailable_start.SetActive(false, false);

                GUIPanelSingleton<GUIRide>.instance.ShowContinueButton(false);
            }
            else if (level.unlockedByFreeRides)
            {
                buttonBuyRidePack.GetComponent<GUIPanel>().Deactivate();

                panelEarnByVideo.Deactivate();
                panelRidesAvailable_continue.SetActive(true, false);
                panelRidesAvailable_start.SetActive(true, false);

                // The start and continue panels each carry a counter, so every label gets the same
                // count, e.g. 3 free rides shows "3" in each.
                foreach (var label in textFreeRidesAvailable)
                    label.text = level.freeRidesAmount.ToString();

                GUIPanelSingleton<GUIRide>.instance.ShowContinueButton(false);
            }
            else if (level.showUnlockOneRideForWatchVideo)
            {
                buttonBuyRidePack.GetComponent<GUIPanel>().Deactivate();
                panelEarnByVideo.Activate();
                panelRidesAvailable_continue.SetActive(false, false);
                panelRidesAvailable_start.SetActive(false, false);

                GUIPanelSingleton<GUIRide>.instance.HideStartAndContinueButton(false);

                // Replaced on every call, so the closure targets the level last shown. On success
                // it adds a ride pack, refreshes that level's icon and reruns this method, which
                // re-evaluates the branches with the level's new state.
                panelEarnByVideo.onSuccess =  () =>
                {
                    level.EarnOnePack();
                    level.activeLevelIcon.OnAvilableStateChanged(false);
                    OnSelectedLevel(level);
                };
            }
            else if (level.unlocked)
            {
                buttonBuyRidePack.GetComponent<GUIPanel>().Deactivate();
                panelEarnByVideo.Deactivate();
                panelRidesAvailable_continue.SetActive(false, false);
                panelRidesAvailable_start.SetActive(false, false);

                GUIPanelSingleton<GUIRide>.instance.ShowContinueButton(false);
            }
            else
            {

                // Locked level with no offer: hides both ride buttons and every unlock option.
                panelEarnByVideo.Deactivate();
                panelRidesAvailable_continue.SetActive(false, false);
                panelRidesAvailable_start.SetActive(false, false);

                panelEarnByVideo.GetComponent<GUIPanel>().Deactivate();
                buttonBuyRidePack.GetComponent<GUIPanel>().Deactivate();
                GUIPanelSingleton<GUIRide>.instance.HideStartAndContinueButton(false);
            }
        }
        else
        {
            levelInfo.Deactivate();
        }

    }




    /// <summary>
    /// Hides the unlock offers, syncs the toggle group to currentMode, then shows that mode's main
    /// panel and records the mode in CareerModeManager. While signed in, the leaderboard button is
    /// activated for ZONE and TRACK and deactivated for FREESTYLE and TOURNAMENT.
    /// </summary>
    public void OnSwitchMode(bool instant = false)
    {
        panelEarnByVideo.Deactivate(instant);
        buttonBuyRidePack.GetComponent<GUIPanel>().Deactivate(instant);

        modeGToogleGroup.Select((int)currentMode);

        switch (currentMode)
        {
            case GamePlay.CareerMode.FREESTYLE:
                {
                    CareerModeManager.careerMode = GamePlay.CareerMode.FREESTYLE;
                    ActivateMainPanel(panelFreeStyle, instant, firstActivateMark);

                    if (SocialManager.Authenticated)
                    {
                        leaderboardButton.GetComponent<GUIPanel>().Deactivate();
                    }
                }
                break;

            case GamePlay.CareerMode.ZONE:
                {
                    // Keeps ZONETUTORIAL if the manager is already in it, so the tutorial variant
                    // survives the switch; any other prior mode, e.g. TRACK, becomes ZONE.
                    CareerModeManager.careerMode = CareerModeManager.careerMode == GamePlay.CareerMode.ZONETUTORIAL ? GamePlay.CareerMode.ZONETUTORIAL : GamePlay.CareerMode.ZONE;
                    ActivateMainPanel(panelZones, instant, firstActivateMark);
                    levelInfo.Activate();
                    panelPermanentlyUnlockAllFreeroams.Deactivate();
                    if(SocialManager.Authenticated)
                    {
                        leaderboardButton.GetComponent<GUIPanel>().Activate();
                    }
                }
                break;

            case GamePlay.CareerMode.TRACK:
                {
                    CareerModeManager.careerMode = GamePlay.CareerMode.TRACK;
                    ActivateMainPanel(panelTracks, instant, firstActivateMark);
                    levelInfo.Activate();
                    panelPermanentlyUnlockAllFreeroams.Deactivate();
                    if (SocialManager.Authenticated)
                    {
                        leaderboardButton.GetComponent<GUIPanel>().Activate();
                    }
                }
                break;

            case GamePlay.CareerMode.TOURNAMENT:
                {
                    // CareerModeManager.careerMode is left unchanged here; the level info is
                    // hidden and the continue button is deactivated with no handler.
                    ActivateMainPanel(panelTournaments, instant, firstActivateMark);
                    levelInfo.Deactivate();
                    panelPermanentlyUnlockAllFreeroams.Deactivate();
                    GUtilities.SetupButton(GUIPanelSingleton<GUIRide>.instance.continueButton, null, GTweenAct.DEACTIVATE);
                    if (SocialManager.Authenticated)
                    {
                        leaderboardButton.GetComponent<GUIPanel>().Deactivate();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Collapses tutorial variants into their base mode, e.g. TRACKTUTORIAL becomes TRACK; any
    /// value not listed falls back to ZONE.
    /// </summary>
    public static GamePlay.CareerMode CastToSimpleState(GamePlay.CareerMode careerMode)
    {
        switch (careerMode)
        {
            case GamePlay.CareerMode.FREESTYLE:
                return GamePlay.CareerMode.FREESTYLE;
            case GamePlay.CareerMode.TRACK:
            case GamePlay.CareerMode.TRACKTUTORIAL:
                return GamePlay.CareerMode.TRACK;
            case GamePlay.CareerMode.ZONE:
            case GamePlay.CareerMode.ZONETUTORIAL:
                return GamePlay.CareerMode.ZONE;
            case GamePlay.CareerMode.TOURNAMENT:
            case GamePlay.CareerMode.TOURNAMENTTUTORIAL:
                return GamePlay.CareerMode.TOURNAMENT;

            default:
                return GamePlay.CareerMode.ZONE;
        }
    }

    public override void Activate(bool instant = false)
    {
        base.Activate(instant);

        panelEarnByVideo.Deactivate(instant);

        panelRidesAvailable_continue.SetActive(false, true);
        panelRidesAvailable_start.SetActive(false, true);
        panelPermanentlyUnlockAllFreeroams.Deactivate(firstActivateMark);

        buttonBuyRidePack.GetComponent<GUIPanel>().Deactivate(instant);

        if (SocialManager.Authenticated)
        {
            leaderboardButton.GetComponent<GUIPanel>().Activate(instant);
        }

        // Restores the last mode from CareerModeManager but never reopens on tournaments:
        // TOURNAMENTTUTORIAL casts to TOURNAMENT and then becomes ZONE.
        var lastCareerModeState = CastToSimpleState(CareerModeManager.careerMode);
        if (lastCareerModeState == GamePlay.CareerMode.TOURNAMENT)
            lastCareerModeState = GamePlay.CareerMode.ZONE;
        // Written to the field, not the property, so OnSwitchMode runs once below with this call's
        // instant flag.
        _currentMode = lastCareerModeState;

        OnSwitchMode(instant);
        // Cleared only after OnSwitchMode so that call still sees the first-opening flag.
        firstActivateMark = false;
    }

    /// <summary>
    /// Hides the offers and ride counters along with the screen; the leaderboard button is hidden
    /// only when signed in, matching Activate, which shows it only then.
    /// </summary>
    public override void Deactivate(bool instant)
    {
        base.Deactivate(instant);
        panelEarnByVideo.Deactivate(instant);
        if (SocialManager.Authenticated)
        {
            leaderboardButton.GetComponent<GUIPanel>().Deactivate(instant);
        }
        panelRidesAvailable_continue.SetActive(false, false);
        panelRidesAvailable_start.SetActive(false, false);
    }
}
