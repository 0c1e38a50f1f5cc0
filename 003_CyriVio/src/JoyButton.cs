using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Calls OnPress on every frame while held, not once per press. pos follows the pointer of the last
/// press.
/// </summary>
public class JoyButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public bool pressed;

	public UnityEvent OnPress;

	public Vector2 pos;

	// Detect current clicks on the GameObject (the one with the script attached)
	public void OnPointerDown(PointerEventData eventData)
	{
		pressed = true;
		ped = eventData;
	}

	// Detect clicks that are no longer active on the GameObject (the one with the script attached)
	public void OnPointerUp(PointerEventData eventData)
	{
		pressed = false;
	}

	PointerEventData ped;
	public virtual void OnPressed()
	{
		OnPress.Invoke();
	}

	void Update()
	{
		if (pressed)
		{
			pos = ped.position;
			OnPressed();
		}
	}
}
