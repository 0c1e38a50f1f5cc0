/*
 * Runs the menu UI: it switches between full-screen panels and keeps a stack of back actions. Each
 * Open method calls DisableAll, which sets State, pushes a closure that replays the same switch,
 * and then toggles the panels. BackAction discards the top entry and runs the one below it with
 * back set, so the replay does not push again. Start seeds the stack with the main menu and opens
 * either the menu or the ride screen, depending on startAction. Escape triggers quit on the main
 * menu and back everywhere else.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GamePlay;
using GamePlay.Customization.Controllers;

public class GUIManager : GUIRoot<GUIManager> 
{
	public enum GUIstate
	{
        MainMenu,
        Garage,
        GarageOnPart,
        Ride,
        Reputation,
        Shop,
        Settings,
        BulletTime,
        PopUp,
        Friends,
        Leaderboard,
        Quit
	}

    public enum StartAction
    {
        NORMAL,
        RIDE
    }

    /// <summary>
    /// Static, so it keeps its value across scene loads and can be set before Start reads it.
    /// </summary>
    public static StartAction startAction = StartAction.NORMAL;

    CCC_CustomizableCar _carChooser;
    public CCC_CustomizableCar carChooser
    {
        get
        {
          // Unity's object check treats a destroyed car as missing, so the scene is searched
          // again.
          if (!_carChooser)
            _carChooser = FindObjectOfType<CCC_CustomizableCar>();
          return _carChooser;
        }
        set { _carChooser = value; }
    }

	private GUIstate state;
	public GUIstate State { 
		get
		{
			return state;
		}
		set
		{
			// The back panel shows in every state except MainMenu and PopUp. The pop-up closes on
			// any state but PopUp, and listeners are told afterwards.
			state = value;
			if(state != GUIstate.MainMenu && state != GUIstate.PopUp)
				_panels.panelBack.Activate(false);
			else 
				_panels.panelBack.Deactivate(false);
			if(state != GUIstate.PopUp)
				GUIPanelSingleton<GUIPopUp>.instance.Deactivate();
			if(OnStateChanged != null)
				OnStateChanged();
		}
	}

    [HideInInspector]
    public bool back = false;
    public Stack<Action> stackAction;

    [HideInInspector]
    public GUIManagerPanelsContainer _panels;

    public Action OnStateChanged;

    /// <summary>
    /// The stack is created here so that the pushes in Start find it.
    /// </summary>
    public override void Awake()
    {
        instance = this;
        Application.targetFrameRate = 60;
        stackAction = new Stack<Action>();
        base.Awake();
    }

    public override void OnValidate()
    {
        base.OnValidate();
        // Caches a typed view of panels. The cast throws if panels is another container type.
        if(panels)
            _panels = (GUIManagerPanelsContainer)panels;
    }

    void Start ()
    {
        // This becomes the bottom entry. BackAction never pops the last entry, so going back
        // always ends at the main menu.
        PushAction(() => { OpenMainMenu(); });

        switch (startAction)
        {
            case StartAction.NORMAL:
                // push is false because the main-menu entry is already on the stack, and instant
                // is true so nothing tweens at launch.
                DisableAll(GUIstate.MainMenu, true, false, _panels.panelMainMenu);
                _panels.panelBack.Deactivate(true);
                
                break;
            case StartAction.RIDE:
                DisableAll(GUIstate.Ride, true, false, _panels.panelRide);
                // Leaves the stack as [main menu, ride], so the first back returns to the main
                // menu.
                PushAction(() =>
                { 
                    DisableAll(GUIstate.Ride, false, true, _panels.panelRide); 
                });
                _panels.panelBack.Activate(true); 
                break;
            default:
                break;
        }
    }

	protected void DisableAll(GUIstate newState, bool instant = false, bool push = true, params GUIPanel[] excluded)
    {
        State = newState; //first
        // The replay passes push false, so reopening a screen through the stack never adds another
        // entry.
        if (push) PushAction(() => { DisableAll(newState, instant, false, excluded); });

		// All listed panels outside excluded are hidden, and then the excluded ones are shown.
		// OpenGarage, for example, leaves only panelGarage active.
		for (int i = 0 ; i < panelsList.Count ; i++)
            if (!excluded.Contains(panelsList[i]))
                panelsList[i].Deactivate(instant);

        for (int i = 0; i < excluded.Length; i++)
            excluded[i].Activate(instant);
    }

    public void OpenMainMenu()
    {
        // The player save is reloaded each time the main menu is reached, including through back.
        LoadSaveController.LoadPlayer();
        DisableAll(GUIstate.MainMenu, false, true, _panels.panelMainMenu);
    }

    public void OpenGarage()
    {
        DisableAll(GUIstate.Garage, false, true, _panels.panelGarage);
    }

    public void OpenQuit()
    {
        DisableAll(GUIstate.Quit, false, true, _panels.panelQuit);
        // The Quit state shows the back panel through the State setter. This hides it again, and
        // it is appended to the quit entry so a replay hides it too.
        Action action = new Action(() => 
        {
            GUIPanelSingleton<GUIMainBar>.instance.Deactivate();
            GUIPanelSingleton<GUIPanelBack>.instance.Deactivate();            
        });
        action();
        AddeToLastBackAcction(action);
    }

    public void OpenRide()
    {
        DisableAll(GUIstate.Ride, false, true, _panels.panelRide);
        AddeToLastBackAcction(() =>
        {
            // When the ride entry is replayed, the ride panel also returns to choosing a mission.
            GUIPanelSingleton<GUIRide>.instance.state = GUIRide.GUIRideState.CHOOSEMISSION;
        });
    }

    public void OpenShop()
    {
        // Ignored while a garage part is open, as OpenSettings is.
        if (State != GUIstate.GarageOnPart)
            DisableAll(GUIstate.Shop, false, true, _panels.panelShop);
    }

    public void OpenSettings()
    {
        if (State != GUIstate.GarageOnPart)
            DisableAll(GUIstate.Settings, false, true, _panels.panelSettings);
    }

    public void OpenFriends()
    {
        DisableAll(GUIstate.Friends, false, true, _panels.panelFriends);
    }

    public void OpenLeaderboard()
    {
        DisableAll(GUIstate.Leaderboard, false, true, _panels.panelLeadderboard);
    }

	public void ChangeState(GUIstate newState)
	{
        // Changes only the state. No panels are toggled and no stack entry is added.
        State = newState;      
	}

    public void PushActionIfNotBack(Action action)
    {
        if (!back)
            PushAction(action);
    }

    public void PushAction(Action a)
    {
        if(!back)
            stackAction.Push(a);
    }

    public void RemoveLastBackAction()
    {
        // Does nothing when the stack is empty.
        if (stackAction.Count > 0)
            stackAction.Pop();
    }

    public void RemoveAllBackActions()
    {
        // Leaves exactly one entry, which reopens the main menu.
        stackAction.Clear();
        stackAction.Push(OpenMainMenu);
    }

    /// <summary>
    /// Replaces the top entry with one that runs the old entry and then a. The stack must not be
    /// empty, because Peek throws on an empty Stack.
    /// </summary>
    public void AddeToLastBackAcction(Action a)
    {
        Action lastAction = stackAction.Peek();
        stackAction.Pop();
        stackAction.Push(() => {lastAction();  a(); });
    }

    public void PushNullAction()
    {
        // An entry that changes nothing when it is returned to.
        if(!back) stackAction.Push(() => { });
    }

    /// <summary>
    /// Pops the current screen unless it is the only entry, then runs the new top without removing
    /// it. For example, [main, garage, shop] runs garage and leaves [main, garage]. An empty stack
    /// makes Peek throw.
    /// </summary>
    public void BackAction()
    {
        back = true;
        if(stackAction.Count > 1)
            stackAction.Pop();
        stackAction.Peek()();
        back = false;
    }

    public void FacebookLogIn()
    {     
        // Acts as a toggle: it connects when disconnected and disconnects when connected.
        if (!CyriVio.MultiplatformSDK.FacebookPlatform.Instance.IsConnected)
        {
            CyriVio.MultiplatformSDK.PlatformConnector.PlatformConnectorConfig config = new CyriVio.MultiplatformSDK.PlatformConnector.PlatformConnectorConfig();
            config.FacebookAppId = Facebook.Unity.FacebookSettings.AppId;
            CyriVio.MultiplatformSDK.FacebookPlatform.Instance.ConnectToPlatform(config, (bool success, string id) =>
            {
                if (success)
                {
                    FacebookSocialUtil.DownloadPicture();

                    FacebookSocialUtil.FBID = id;

                    // Sums BestScore over every pure level of both the zone and track seasons: two
                    // levels with 120 and 80 give 200.
                    int best = 0;
                    LevelsManager.instance.Load();

                    List<Season> seasons = LevelsManager.instance.zoneSeasonManager.GetPureSeasons();
                    foreach (Season season in seasons)
                    {
                        for (int i = 0; i < season.pureLevels.Count; ++i)
                        {
                            best += season.pureLevels[i].levelStatistic.BestScore;
                        }
                    }

                    seasons = LevelsManager.instance.trackSeasonManager.GetPureSeasons();
                    foreach (Season season in seasons)
                    {
                        for (int i = 0; i < season.pureLevels.Count; ++i)
                        {
                            best += season.pureLevels[i].levelStatistic.BestScore;
                        }
                    }


                    SingletonBehaviour<PHPBinding>.instance.AddOrUpdateUser(id, CyriVio.MultiplatformSDK.PlatformConnector.FullName,
                        CyriVio.MultiplatformSDK.PlatformConnector.FullLocale, CyriVio.MultiplatformSDK.PlatformConnector.PictureURL, best,
                     (bool updated, string text, byte[] data) =>
                            {
                                Debug.Log("User ID: " + text + ", FBID: " + id);
                                // Only a successful response holding an integer id sets the player id.
                                int playerId;
                                // Only a successful response whose text parses as an int updates
                                // the player id.
                                if (updated && int.TryParse(text, out playerId))
                                    FacebookSocialUtil.playerId = playerId;
                            });

              IndependetSingletonBehaviour<PushWooshManager>.instance.SetUserNameAndFBID(FacebookSocialUtil.UserName, FacebookSocialUtil.FBID);

                    // Cancelling first keeps repeated logins from stacking timers. Requests
                    // refresh immediately and then every 600 seconds.
                    CancelInvoke("RefreshRequests");
                    InvokeRepeating("RefreshRequests", 0, 10 * 60);

                    // Sprite 0 marks the connected state and sprite 1 the disconnected one.
                    GUIPanelSingleton<GUIMainMenu>.instance.facebookIcon.SpriteId = 0;
                }
            });
        }
        else
        {
            CyriVio.MultiplatformSDK.FacebookPlatform.Instance.DisconnectFromPlatform();
            CancelInvoke("RefreshRequests");
            GUIPanelSingleton<GUIMainMenu>.instance.giftNotification.SetActive(false);
            GUIPanelSingleton<GUIMainMenu>.instance.facebookIcon.SpriteId = 1;
        }
    }

    public void RefreshRequests()
    {
        FacebookSocialUtil.GetAndProcessRequests(() => { 
            // The gift notification shows only while requests are still waiting to be accepted.
            GUIPanelSingleton<GUIMainMenu>.instance.giftNotification.SetActive(FacebookSocialUtil.requestsToAccept.Count > 0);
        });
    }

    void Update()
    {
        // Unity also reports the Android back button as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (State == GUIstate.MainMenu)
                OpenQuit();
            else
                BackAction();
        }
    }
}
