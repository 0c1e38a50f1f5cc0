using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A HUD pad that is in use while a finger is on it: pressed, or slid onto from another pad. A pad
/// with a gas value is a pedal (1 the gas, -1 the brake); subclasses drive other inputs.
/// </summary>
public class MixedPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	public float gas;
	bool inUse;

	public void OnPointerDown(PointerEventData eventData) { Use(true); }
	public void OnPointerEnter(PointerEventData eventData) { Use(true); }
	public void OnPointerUp(PointerEventData eventData) { Use(false); }
	public void OnPointerExit(PointerEventData eventData) { Use(false); }

	void Use(bool use)
	{
		if (inUse == use)
			return;
		inUse = use;
		if (use)
			OnUse();
		else
			OnDisuse();
	}

	void OnDisable()
	{
		Use(false);
	}

	protected virtual void OnUse()
	{
		if (gas != 0)
			Singleton<StearingControler>.Instance.gasButtonValue = gas;
	}

	protected virtual void OnDisuse()
	{
		if (gas != 0)
			Singleton<StearingControler>.Instance.gasButtonValue = 0;
	}
}
