/*
 * Wires the main menu's buttons to the GUI manager's screens, to an offer wall that pays out cash,
 * and to the platform's achievements and leaderboards. Awake binds the listeners and sets the
 * Facebook icon from the connection state at that moment. Start asks the social layer to sign in,
 * and the achievements and leaderboards buttons show only when that succeeds. Activating the menu
 * also activates the main bar and moves the camera back to its start dolly.
 */
using UnityEngine;
using UnityEngine.UI;
using CyriVio.MultiplatformSDK;    


public class GUIMainMenu : GUIPanelSingleton<GUIMainMenu> {

	[Header("Go To Buttons")]
	public Button buttonGarage;
	public Button buttonRide;
	public Button buttonShop;
	public Button buttonSettings;
	public Button buttonFacebook;
	public SpriteSwap facebookIcon;
	public Button buttonFriends;
	public Button buttonOffers;

	[Header("Gifts notification")]
	public GameObject giftNotification;

	[Space(10)]
    public Button buttonAchievements;
    public Button buttonLeaderboards;

    public override void Awake()
	{
		base.Awake();
		// RemoveAllListeners clears listeners added from code before each bind, so a click on the
		// required buttons runs exactly one handler.
		buttonGarage.onClick.RemoveAllListeners();
		buttonGarage.onClick.AddListener(SingletonBehaviour<GUIManager>.instance.OpenGarage);
		buttonRide.onClick.RemoveAllListeners();
		buttonRide.onClick.AddListener(SingletonBehaviour<GUIManager>.instance.OpenRide);
        // Gives the ride button the initial selection, so keyboard or controller navigation starts
        // there.
        buttonRide.Select();
        
        buttonShop.onClick.RemoveAllListeners();
		buttonShop.onClick.AddListener(SingletonBehaviour<GUIManager>.instance.OpenShop);
		
		buttonFacebook.onClick.RemoveAllListeners();
		buttonFacebook.onClick.AddListener(SingletonBehaviour<GUIManager>.instance.FacebookLogIn);

		buttonFriends.onClick.RemoveAllListeners();
		buttonFriends.onClick.AddListener(SingletonBehaviour<GUIManager>.instance.OpenFriends);

		buttonOffers.onClick.RemoveAllListeners();
		buttonOffers.onClick.AddListener(() => {
			// The offer wall answers with a success flag and an amount; only a successful result
			// adds that amount to the player's cash.
			SingletonBehaviour<AdsManager>.instance.ShowOfferWall((bool success, int value) => {
				if(success)
				{
					GamePlay.PlayerResources.cash.ModifyValue(value);
				}
			});
		});

		// The achievements, leaderboards and settings buttons are optional: each is bound only if
		// assigned, and unlike the others their listeners are not cleared first.
		if(buttonAchievements)
        {
            buttonAchievements.onClick.AddListener(SocialManager.ShowAllAchievements);
        }
	
        if(buttonLeaderboards)
        {
            buttonLeaderboards.onClick.AddListener(SocialManager.ShowAllLeaderboards);
        }

        if(buttonSettings)
        {
            buttonSettings.onClick.AddListener(SingletonBehaviour<GUIManager>.instance.OpenSettings);
        }

		// Sprite 0 means connected to Facebook and sprite 1 means not; the connection state is
		// read once, in Awake.
		facebookIcon.SpriteId = FacebookPlatform.Instance.IsConnected ? 0 : 1;
	}
    public override void Activate(bool instant = false)
    {
        base.Activate(instant);
        // The main bar shows with the main menu, also when coming back from the quit pop-up that
        // hid it; showing it starts its earn panels.
        GUIPanelSingleton<GUIMainBar>.instance.Activate(instant);
        SingletonBehaviour<CameraDollyController>.instance.AttachStart(-1);
    }
    /// <summary>
    /// Signs in to the platform's games services; their buttons show once signed in.
    /// </summary>
    public override void Start()
    {
        base.Start();
        SocialManager.Authenticate(AfterLoginOnStart);
    }
	/// <summary>
	/// Callback for the sign-in started in Start: true shows the achievements and leaderboards
	/// buttons, false hides them, and unassigned buttons are skipped.
	/// </summary>
	public void AfterLoginOnStart(bool loggedIn)
	{
        if(buttonAchievements)
        {
            buttonAchievements.gameObject.SetActive(loggedIn);
        }
        if(buttonLeaderboards)
        {
            buttonLeaderboards.gameObject.SetActive(loggedIn);
        }
    }

}
