/*
 * Garage screen that switches between car selection, body parts, paintwork, performance and stance
 * editing, driven by a rotator whose option index is cast straight to CustomizationType. Every
 * change of customizationType runs OnCustomizationChanged, which swaps panels and rebinds the
 * returnAction that the return buttons call. Navigation buttons go through ListNavigate, and
 * picking a part or paint over the car arrives through OnMPItemChanged or OnPaintChanged, which
 * set resetAction. Ownership of the current car or item decides which possession panel shows and
 * whether a price is written.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GamePlay;

public class GUIGarage : GUIPanelSingleton<GUIGarage> {

	/// <summary>
	/// Values 0 to 4 match the order of the rotator keys added in Awake, so a rotator index casts
	/// directly to a type; NONE has no rotator entry and NULL marks a mode not yet chosen.
	/// </summary>
	public enum CustomizationType{
		SELECTING_CAR,
		BODY_PARTS,
		PAINTWORK,
		PERFORMACE,
		STANCE_WORK,
		NONE,

		NULL = 1000
	}
	
	CustomizationType _customizationType = CustomizationType.NULL;
	/// <summary>
	/// The first read while still NULL switches to BODY_PARTS and refreshes the panels; the nested
	/// read inside OnCustomizationChanged already sees BODY_PARTS, so it does not recurse. The
	/// setter refreshes even when the value is unchanged.
	/// </summary>
	public CustomizationType customizationType{
		get { 
			if(_customizationType == CustomizationType.NULL) {_customizationType = CustomizationType.BODY_PARTS; OnCustomizationChanged();}
			return _customizationType; 
		}
		set { _customizationType = value; OnCustomizationChanged(); }
	}

	/// <summary>
	/// PERFORMACE, STANCE_WORK and NONE give null here, as they do in currentController.
	/// </summary>
	public object currentItem {
		get {
			switch (customizationType) {
			case CustomizationType.BODY_PARTS:		return carEditRoot.currentEdited_MPI.actualObject;
			case CustomizationType.PAINTWORK:		return carEditRoot.currentEdited_MPP.actual;
			case CustomizationType.SELECTING_CAR:	return currentCar;
			}
			return null;
		}
	}
	
	public object currentController {
		get {
			switch (customizationType) {
			case CustomizationType.BODY_PARTS:		return carEditRoot.currentEdited_MPI;
			case CustomizationType.PAINTWORK:		return carEditRoot.currentEdited_MPP;
			case CustomizationType.SELECTING_CAR:	return DriveCustomizationRoot.playerCustomization.currentCustomizableCar;
			}
			return null;
		}
	}

	GamePlay.Items.CustomizableCar currentCar {
		get { 
			return DriveCustomizationRoot.playerCustomization.currentCustomizableCar;
		}
	}
	/// <summary>
	/// Resolved through the current car on every read, so it follows whichever car SELECTING_CAR
	/// navigation has chosen.
	/// </summary>
	public EditItemRoot carEditRoot {
		get {
			return currentCar.editItemRoot;
		}
	}
	
	public GUI_Rotator rotator;
	
	[Space(15)]
	public Button ButtonItemPrevious;
	public Button ButtonItemNext;
	[Space(15)]
	public Button ButtonItemDefault;
	public Button ButtonItemRandom;
	[Space(15)]
	public Button ButtonItemBuy;
	[Space(15)]
	public Text TextItemName;
	public Text TextItemPrice;
	
	
	[Space(15)]
	public Button ButtonCarPrevious;
	public Button ButtonCarNext;
	[Space(15)]
	public Text TextCarName;
	public Text TextCarPrice;
	
	public Button[] returnButtons;
	public Button[] resetButtons;
	
	[MainPanel]
	[Space(15)]
	public GUIPanel panelStanceWorks;
	[MainPanel]
	public GUIPanel panelPerformace;
	[MainPanel]
	public GUICustomPaint panelCustomPaint;
	/// <summary>
	/// The car chooser (GUICarChooser): the garage's view while the rotator is on SELECTING_CAR.
	/// </summary>
	[MainPanel]
	public GUICarChooser panelCarChooser;
	
	[Header("shared panels")]
	public GUIPanel panelRotator;
	public GUIPanel panelItemNavigation;
	
	[Header("possesion panels")]
	public GUIPanel panelOnPossesion;
	public GUIPanel panelOnNoPoseession;
	
	/// <summary>
	/// Read only at click time, so rebinding it later needs no new listener; NONE leaves the
	/// previous binding.
	/// </summary>
	public System.Action returnAction;
	public System.Action resetAction;
	System.Action OnHierarhyRefreshed;


	public override void Awake () {
		base.Awake ();
		
		instance = this;
		
		Debug.Log("STARTED GUI GARAGE");
		// Item buttons pass no type, so ListNavigate follows the rotator's option; the car buttons
		// below always navigate cars.
		ButtonItemPrevious.onClick	.AddListener(()=> ListNavigate(ListNavigateAction.PREVIOUS));
		ButtonItemNext.onClick		.AddListener(()=> ListNavigate(ListNavigateAction.NEXT));
		
		if(ButtonCarPrevious) ButtonCarPrevious	.onClick.AddListener(()=> ListNavigate(ListNavigateAction.PREVIOUS, CustomizationType.SELECTING_CAR));
		if(ButtonCarNext) ButtonCarNext			.onClick.AddListener(()=> ListNavigate(ListNavigateAction.NEXT, CustomizationType.SELECTING_CAR));

		
		if(ButtonItemBuy)		ButtonItemBuy.onClick.AddListener(ItemBuy);
		
		rotator.OnClick				+= OnRotatorChange;
		rotator.OnValueChanged		+= OnRotatorChange;
		// Listeners are cleared first, and the lambda reads returnAction when clicked, not when
		// registered.
		foreach (var item in returnButtons) {
			item.onClick.RemoveAllListeners();
			item.onClick.AddListener(()=> returnAction());
		}
		foreach (var item in resetButtons) {
			item.onClick.RemoveAllListeners();
				item.onClick.AddListener(()=> resetAction());
		}

		// The order must match CustomizationType 0 to 4, because OnRotatorChange and ListNavigate
		// cast the option index to that enum.
		List<string> result = new List<string>();
		result.Add ("garageRotatorSelectingCar");
		result.Add ("garageRotatorBodyParts");
		result.Add ("garageRotatorPaintwork");
		result.Add ("garageRotatorPerformance");
		result.Add ("garageRotatorStanceWorks");
		rotator.Inicialize (result);
	}
	
	public void SetCustomizationAndRotator(CustomizationType customization){
		customizationType = customization;
		rotator.Reset((int)customization);
	}

	public override void Start () {
		base.Start ();
		
		
	}
	
	/// <summary>
	/// The garage always opens in BODY_PARTS, with possession panels hidden instantly and the
	/// garage camera attached.
	/// </summary>
	public override void Activate (bool instant = false) {
		base.Activate (instant);
		RefreshPossesionPanels(PossesionPanelState.HIDE, true);
		panelItemNavigation.Deactivate (true);
		
		SetCustomizationAndRotator(CustomizationType.BODY_PARTS);

		CameraDollyController.instance.Attach(CameraDollyController.instance.GarageCamera, 2);
		GUITouchSystem.instance.Activate ();
	}
	
	public override void Deactivate (bool instant = false) {
		base.Deactivate (instant);
		DeactivateAllMainPanels (instant);
		
		panelRotator.Deactivate ();
		GUIOnCar.instance.Deactivate ();
		GUITouchSystem.instance.Deactivate();

		LoadSaveController.LoadPlayer ();
	}
	
	public void OnRotatorChange(){
		customizationType = (CustomizationType)rotator.CurrOption;
	}


	/// <summary>
	/// Each mode builds a showMode closure and runs it at once; keeping it lets the BODY_PARTS
	/// return action rerun the same layout.
	/// </summary>
	public void OnCustomizationChanged(){
		System.Action showMode = null;

		// Possession panels are hidden for every mode first; only SELECTING_CAR turns one back on,
		// and it always picks the owned panel.
		RefreshPossesionPanels(PossesionPanelState.HIDE, false);
		// NONE matches no case, so it only hides the possession panels.
		switch (customizationType) {
		case CustomizationType.SELECTING_CAR :
			showMode = ()=>{
				RefreshPossesionPanels(PossesionPanelState.POSSESION, false);
				ActivateMainPanel (panelCarChooser, false);
				panelItemNavigation.Deactivate ();
				panelRotator.Deactivate ();
				
				GUIOnCar.instance.Deactivate(false, false);
				DeactivateTip ("customize");
				
				returnAction = () => {
					SetCustomizationAndRotator(CustomizationType.BODY_PARTS);
					LoadSaveController.LoadPlayer ();
				};
			}; 
			showMode ();
			break;
		case CustomizationType.BODY_PARTS : 
			showMode = ()=>{
				carEditRoot.Reset ();	
				DeactivateAllMainPanels (false);
				panelRotator.Activate ();
				panelItemNavigation.Deactivate ();
				
				GUIOnCar.instance.Activate_AndDeployButtons (0.1f);
				ActivateTip ("customize");
				
				returnAction = () => {
					SetCustomizationAndRotator(CustomizationType.BODY_PARTS);
					LoadSaveController.LoadPlayer ();
					// This runs after LoadPlayer, so carEditRoot.Reset acts on the reloaded car;
					// SetCustomizationAndRotator above has already shown this mode once before the
					// reload.
					showMode ();
				};
			}; 
			showMode ();
			break;
		case CustomizationType.PAINTWORK : 
			showMode = ()=>{
				carEditRoot.Reset ();	
				DeactivateAllMainPanels (false);
				panelRotator.Activate ();
				panelRotator.Activate ();
				panelItemNavigation.Deactivate ();
				
				GUIOnCar.instance.Activate_AndDeployButtons (0.1f);
				ActivateTip ("customize");
			}; 
			// Unlike the other modes, return keeps paintwork instead of going back to body parts.
			returnAction = () => {
				SetCustomizationAndRotator(CustomizationType.PAINTWORK);
			}; 
			showMode ();
			break;
		case CustomizationType.PERFORMACE :
			showMode = ()=>{
				ActivateMainPanel (panelPerformace, false);
				GUIOnCar.instance.Deactivate ();
				panelRotator.Activate ();
				panelItemNavigation.Deactivate ();
				
				GUIOnCar.instance.Deactivate ();
				DeactivateTip ("customize");
			}; 
			returnAction = () => {
				SetCustomizationAndRotator(CustomizationType.BODY_PARTS);
			}; 
			showMode ();
			
			break;
			
		case CustomizationType.STANCE_WORK :
			showMode = ()=>{
				ActivateMainPanel (panelStanceWorks, false);
				panelRotator.Activate ();
				panelItemNavigation.Deactivate ();
				
				GUIOnCar.instance.Deactivate ();
				DeactivateTip ("customize");
			}; 
			returnAction = () => {
				SetCustomizationAndRotator(CustomizationType.BODY_PARTS);
			}; 
			showMode ();
			
			break;
		}
	}
	
	/// <summary>
	/// The parameter hides the property of the same name; when it is null the rotator's option
	/// decides.
	/// </summary>
	public void ListNavigate(ListNavigateAction navigateAction, CustomizationType? customizationType = null){
		
		if(customizationType == null) customizationType = (CustomizationType)rotator.CurrOption;
		switch (customizationType.Value) {
		case CustomizationType.SELECTING_CAR:
			DriveCustomizationRoot.playerCustomization.customizationController.ListNavigate(navigateAction);
			// The car is passed as IPossesion, so the panel shows whether the newly selected car
			// is owned.
			ItemPossesion_RefreshPanel(currentCar); 
			break;
		case CustomizationType.BODY_PARTS:
			carEditRoot.currentEdited_MPI.ListNavigate(navigateAction);
			GUIOnCar.instance.DeployButtons(0.1f); GUIOnCar.instance.DouseBottons();
			
			// currentItem reads the property, not this parameter, so the refresh follows the
			// garage's current mode.
			ItemPossesion_RefreshPanel(currentItem as IPossesion); 
			break;
		case CustomizationType.PAINTWORK:
			carEditRoot.currentEdited_MPP.ListNavigate(navigateAction);
			GUIOnCar.instance.DouseBottons();
			break;
		}
	}
	
	/// <summary>
	/// Called when a part is picked over the car: item navigation replaces the rotator and the
	/// possession panel follows that part.
	/// </summary>
	public void OnMPItemChanged(){
		panelItemNavigation.Activate ();
		panelRotator.Deactivate();

		DeactivateTip ("customize");
		ItemPossesion_RefreshPanel((IPossesion)currentItem); 
		GUIOnCar.instance.UpdateSelectionOnButtons();
		// Reset loads null into the current controller through ILoadSaveRandom, then re-reads
		// ownership of the resulting item.
		resetAction = ()=> {
			((ILoadSaveRandom)currentController).Load(null);;
			ItemPossesion_RefreshPanel((IPossesion)currentItem);
		};
	}
	
	/// <summary>
	/// True while a part or paint picked over the car is being edited.
	/// </summary>
	public bool isFocusedOnItem {
		// Reads the backing field, so the check never triggers the lazy switch to BODY_PARTS and
		// stays false while unset.
		get { return (_customizationType == CustomizationType.BODY_PARTS || _customizationType == CustomizationType.PAINTWORK) && currentController != null; }
	}

	/// <summary>
	/// A paint was picked over the car: the paint screen opens with its grid and colour sliders on
	/// that paint controller.
	/// </summary>
	public void OnPaintChanged(){
		panelRotator.Deactivate();
		DeactivateTip ("customize");
		GUIOnCar.instance.UpdateSelectionOnButtons();
		if(panelCustomPaint){
			ActivateMainPanel (panelCustomPaint, false);
			// Passing true also searches inactive children, so the grid and HSV controller are
			// found while hidden; the grid is rebound to the current paint controller each time.
			CarpaintsGrid grid = panelCustomPaint.GetComponentInChildren<CarpaintsGrid>(true);
			if(grid){
				grid.hvsController = panelCustomPaint.GetComponentInChildren<HSVController>(true);
				grid.paintController = carEditRoot.currentEdited_MPP;
			}
		}
		resetAction = ()=> ((ILoadSaveRandom)currentController).Load(null);
	}
	
	/// <summary>
	/// Buy reports whether the purchase went through; on failure the no-cash popup gets the item as
	/// IPrice.
	/// </summary>
	public void ItemBuy(){
		bool success = ((IPossesion)currentItem).Buy();
		if(success == false) SingletonBehaviour<GUIPopUpManager>.instance.OpenNoCash(currentItem as IPrice);
		else {
			ItemPossesion_RefreshPanel((IPossesion)currentItem);
		}
	}
	
	public enum PossesionPanelState { HIDE, POSSESION, NOPOSESSION }
	/// <summary>
	/// The two possession panels are exclusive: HIDE turns both off, each other state turns on
	/// exactly one.
	/// </summary>
	public void RefreshPossesionPanels(PossesionPanelState state, bool instant){
		switch (state) {
		case PossesionPanelState.HIDE:
			panelOnNoPoseession.Deactivate (instant);
			panelOnPossesion.Deactivate (instant);
			break;
		case PossesionPanelState.POSSESION:
			panelOnNoPoseession.Deactivate (instant);
			panelOnPossesion.Activate (instant);
			break;
		case PossesionPanelState.NOPOSESSION:
			panelOnNoPoseession.Activate (instant);
			panelOnPossesion.Deactivate (instant);
			break;
		}
	}
	
	/// <summary>
	/// An owned item only shows the possession panel; otherwise the price is written only for an
	/// IPrice, e.g. a Price.value of 250 gives " – $250", and other items keep the previous text.
	/// </summary>
	public void ItemPossesion_RefreshPanel(IPossesion item){
		if(item.possession == true) {
			RefreshPossesionPanels(PossesionPanelState.POSSESION, false);
			return;
		}else{
			RefreshPossesionPanels(PossesionPanelState.NOPOSESSION, false);
			
			IPrice itemPrice = item as IPrice;
			if(itemPrice != null){
				TextItemPrice.text = " – $" + itemPrice.Price.value.ToString();
			}
		}
	}
}
