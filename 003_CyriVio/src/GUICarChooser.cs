/*
 * Drives the car selection screen for the player's current customizable car. Awake wires the
 * navigation, buy, customize, photo, try and add-cash buttons. Activate and Deactivate show or
 * hide this panel together with its navigation, bottom and locker panels. Navigation, a successful
 * purchase and Activate each call RefreshPossesionPanel. It switches the buttons between the owned
 * and not-owned sets and fills in price, reputation and horsepower.
 */
using DG.Tweening;
using GamePlay.Items;
using UnityEngine;
using UnityEngine.UI;
										public class GUICarChooser : GUIPanelSingleton<GUICarChooser>
{
	public enum State 
	{
		UNLOCKEDCAR,
		LOCKEDCAR,
	}
    
    public GUIPanel locker;
    public GUIPanel navigationPanel;
	public GUIPanel m_bottomPanel;

    public Button buttonNextCar;
    public Button buttonPreviousCar;
    public Button buttonBuyCar;
	public Button buttonCustomizeCar;
	public Button buttonTakePhoto;
	public Button tryCustomizationButton;
	public Button buttonAddCash;

	[SerializeField]Text reputationItemValue;
	
    public Text priceValue;
	
	
    [Header("stats")]
    public GUIPanel carStatsInfo;
	public GameObject reputationObject;
    [SerializeField] Text hoursePowerValue;
	
	
	State _state;
	public State state 
	{
		get { return _state; }
		set 
		{
			_state = value;
			
			OnStateChanged();
		}
	}
	
	void OnStateChanged () 
	{
		switch (_state) 
		{
		case State.UNLOCKEDCAR:
			break;
		case State.LOCKEDCAR:
			break;
		}
	}
	
	/// <summary>
	/// Read from the shared player customization on every access, so it always names whatever car
	/// the customization controller has selected.
	/// </summary>
	CustomizableCar currentCar
	{
		get
		{
			return DriveCustomizationRoot.playerCustomization.currentCustomizableCar;
		}
	}
	
	public EditItemRoot carEditRoot
	{
		get
		{
			return currentCar.editItemRoot;
		}
	}
	
	public override void Awake ()
	{
		base.Awake ();
	
		buttonPreviousCar.SetupOnPress(()=> {  ListNavigate(ListNavigateAction.PREVIOUS);});
        buttonNextCar.SetupOnPress(() => { ListNavigate(ListNavigateAction.NEXT);  });
		
		buttonBuyCar.SetupOnPress(BuyCar);

		tryCustomizationButton.SetupOnPress(()=> { GamePlay.LoadSaveController.LoadRandom(); });
		// Customize and photo both load the player's own setup before opening the garage. The
		// photo path then sets the garage customization type to NONE after opening it.
		buttonCustomizeCar.SetupOnPress(() => { GamePlay.LoadSaveController.LoadPlayer(); GUIManager.instance.OpenGarage(); },true);
		buttonTakePhoto.SetupOnPress(() => { GamePlay.LoadSaveController.LoadPlayer(); GUIManager.instance.OpenGarage(); GUIGarage.instance.customizationType = GUIGarage.CustomizationType.NONE; },true);
		buttonAddCash.SetupOnPress(()=> { Debug.Log("ADD CASH"); GUIManager.instance.OpenShop(); },true);
	}

    public override void Activate(bool instant = false)
    {
        base.Activate(instant);
        RefreshPossesionPanel(currentCar, instant);

        navigationPanel.Activate(instant);
        m_bottomPanel.Activate(instant);
        // The locker shows only for a car that is not owned. RefreshPossesionPanel set it just
        // before with false as the second argument, and this sets it again with true.
        locker.SetActive(!currentCar.possession, true);
    }

    public override void Deactivate(bool instant = false)
    {
        base.Deactivate(instant);
        navigationPanel.Deactivate(instant);
        m_bottomPanel.Deactivate(instant);
        locker.SetActive(false, false);
    }
    
    /// <summary>
    /// Navigation must happen before the refresh, so that currentCar already names the new car.
    /// </summary>
    public void ListNavigate(ListNavigateAction navigateAction)
    {
        DriveCustomizationRoot.playerCustomization.customizationController.ListNavigate(navigateAction);
        RefreshPossesionPanel(currentCar);
    }

    /// <summary>
    /// The car passed in is cast to IPrice, IReputation and CustomizableCar, so it must implement
    /// all of them. The price is written only for unowned cars.
    /// </summary>
    public void RefreshPossesionPanel(IPossesion car, bool instant = false)
    {
        if (car.possession)
        {
			buttonAddCash.gameObject.SetActive(false);
            buttonBuyCar.gameObject.SetActive(false);
			tryCustomizationButton.gameObject.SetActive(false);
			buttonTakePhoto.gameObject.SetActive(true);
			buttonCustomizeCar.gameObject.SetActive(true);
            locker.SetActive(false, false);
        }
        else
        {
			buttonAddCash.gameObject.SetActive(true);
			buttonBuyCar.gameObject.SetActive(true);
			tryCustomizationButton.gameObject.SetActive(true);
			buttonTakePhoto.gameObject.SetActive(false);
			buttonCustomizeCar.gameObject.SetActive(false);
            locker.SetActive(true, false);
            priceValue.text = ((IPrice)car).Price.value.ToString();
        }

		// A reputation of 5 shows +5. Zero or a negative value hides the reputation row.
		int reputation = ((IReputation)car).reputation;
		if (reputation > 0)
		{
			reputationItemValue.text = "+" + ((IReputation)car).reputation.ToString();
			reputationObject.SetActive(true);

		}
		else
		{
			reputationObject.SetActive(false);

		}



		hoursePowerValue.text = ((CustomizableCar)car).hoursePower.ToString();
	}

	public void BuyCar()
	{
		// When Buy returns false the no-cash pop-up opens. Otherwise the panel refreshes to the
		// owned layout.
		if(!currentCar.Buy())
		{
			GUIPopUpManager.instance.OpenNoCash(currentCar);
		}
		else
		{
			RefreshPossesionPanel(currentCar);
		}
	}
}
