using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Bool input button.
/// </summary>
public class BoolInputButton : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
	/// <summary>
	/// Reference to UI Image.
	/// </summary>
	UnityEngine.UI.Image image;

	/// <summary>
	/// Using fill amount of image instead color.
	/// </summary>
	public bool useFillImage;

	static Dictionary<BoolInputButtonType, List<BoolInputButton>> _allButtons;

	/// <summary>
	/// Type of this button.
	/// </summary>
	public BoolInputButtonType type;
	
	/// <summary>
	/// Last setuped state.
	/// </summary>
	bool lastSetupedState = false;

	/// <summary>
	/// First state is always different than last (setup start value).
	/// </summary>
	bool firstStateChange = true;

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="BoolInputButton"/> input value.
	/// </summary>
	/// <value><c>true</c> if input value; otherwise, <c>false</c>.</value>
	public bool inputValue
	{
		get{
			// Without a current input component every button reads as released.
			if(VPStandartInput_DFII.current != null)
			{
				switch(type)
				{
					// The getter reads handbrakeReference, clutchInput and isReverseGearPressed.
					// The setter writes handbrakeButtonValue, externalClutch and
					// reverseGearPressed.
					case BoolInputButtonType.CLUTCH: return VPStandartInput_DFII.current.clutchInput > 0;
					case BoolInputButtonType.HANDBRAKE: return StearingControler.Instance.handbrakeReference;
					case BoolInputButtonType.TIMESHIFT: return GamePlay.PlayerResources.timeShift.TimeShiftIsActivated;
					// Left counts as pressed at -1 and right at 1, matching the values written by
					// the setter.
					case BoolInputButtonType.LEFT: return StearingControler.Instance.preasedLeftButtonValue == -1;
					case BoolInputButtonType.RIGHT: return StearingControler.Instance.preasedRightButtonValue == 1;
					case BoolInputButtonType.REVERSE: return StearingControler.Instance.isReverseGearPressed;
				}
			}
			return false;
		}set{
			if(VPStandartInput_DFII.current != null)
			{
				switch(type)
				{
				case BoolInputButtonType.CLUTCH: VPStandartInput_DFII.current.externalClutch = value ? 1 : 0;
					break;
				case BoolInputButtonType.HANDBRAKE: StearingControler.Instance.handbrakeButtonValue = value;
					break;
				case BoolInputButtonType.TIMESHIFT:
						if (value) {
							GamePlay.PlayerResources.timeShift.TurnOn();
						}
						else {
							GamePlay.PlayerResources.timeShift.TurnOff();
						}
					break;
				case BoolInputButtonType.LEFT: StearingControler.Instance.preasedLeftButtonValue = value ? -1 : 0;
					break;
				case BoolInputButtonType.RIGHT: StearingControler.Instance.preasedRightButtonValue = value ? 1 : 0;
					break;
					case BoolInputButtonType.REVERSE: 
						if (!value && StearingControler.Instance.reverseGearPressed) {
							StearingControler.Instance.reverseGearPressed = value;
						}
						else {
							StearingControler.Instance.reverseGearPressed = value;
						}
						break;
				}
			}
		}
	}

	public void OnPointerDown (UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(type != BoolInputButtonType.TIMESHIFT)
			inputValue = true;
	}

	public void OnPointerEnter (UnityEngine.EventSystems.PointerEventData eventData)
	{
		// Input is taken on pointer enter, so sliding a finger onto a button presses it. TIMESHIFT
		// toggles on every enter and stays set after exit.
		if (!GamePlay.PlayerCar.vpWarmUp.isWarmingUp) {
			if (type != BoolInputButtonType.TIMESHIFT) {
				inputValue = true;
			}
			else {
				inputValue = !inputValue;
			}
		}
		
	}

	#region IPointerExitHandler implementation

	public void OnPointerExit (UnityEngine.EventSystems.PointerEventData eventData)
	{
		// During warm-up, exits are ignored, so a value already set stays until a later exit.
		if (!GamePlay.PlayerCar.vpWarmUp.isWarmingUp && type != BoolInputButtonType.TIMESHIFT)
			inputValue = false;
	}

	#endregion

	/// <summary>
	/// Modifes the on change state.
	/// </summary>
	public virtual void ModifeOnChangeState(bool state){}
	/// <summary>
	/// Changes the state.
	/// </summary>
	public void ChangeState(bool state)
	{

		// The first call always fires so subclasses can set their initial look. After that it
		// fires only on a change.
		if (lastSetupedState != state || firstStateChange)
		{
			ModifeOnChangeState(state);
		}
		
		lastSetupedState = state;
		firstStateChange = false;
	}


	void Awake ()
	{
		// useFillImage must be set before Awake; otherwise image stays null.
		if (useFillImage) {
			image = GetComponent<UnityEngine.UI.Image>();
		}
	}


	void Update ()
	{
		// Polled every frame so the visuals follow state changed by other inputs too.
		ChangeState (inputValue);

		if (useFillImage && type == BoolInputButtonType.TIMESHIFT) {
			image.fillAmount = GamePlay.PlayerResources.timeShift.uniformValue;
		}
	}
}
