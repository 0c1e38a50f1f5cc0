/*
 * Represents one label on a GUI_Rotator wheel; it forwards pointer input to its rotator and fades,
 * scales and relabels itself by its horizontal position against the rotator's markers. A press
 * shorter than 0.2 seconds is a tap and calls onClick; a longer one ends as a drag release.
 * Perform shows the button once its slot passes right of offset, taking a term from getBtnNum.
 * When the slot falls back, it hides the button and hands its term to storeBtnNum. Prepare must
 * run, as Reset does, before Perform, so the colour and rotator are set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;
public class GUI_RotatorButton : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	public GUI_Rotator rotator;
	public int order;

	[HideInNormalInspector]
	public Transform parent;

	[HideInNormalInspector]
	public RectTransform rect;

	[HideInNormalInspector]
	public Text txt;

	[HideInNormalInspector]
	public Image img;
	Color c;

	public int currBtn;
	
	float time;

	public bool debug;

	[UnityEngine.ContextMenu("Validate")]
	public void OnValidate()
	{
		// Fills missing references from the hierarchy: the slot is the parent, the image sits on
		// the grandparent, and the text is on this object.
		if (!parent)
		{
			parent = transform.parent;
		}
		if (!rect)
		{
			rect = transform.parent.GetComponent<RectTransform>();
		}
		if (!img)
		{
			img = transform.parent.parent.GetComponent<Image>();
		}
		if (!txt)
		{
			txt = GetComponent<Text>();
		}
	}
	
	public void Prepare (GUI_Rotator rotator)
	{
		c = txt.color;

		this.rotator = rotator;
		firstRun();

		if (img.enabled)
		{
			// Visible buttons with order 0 or 1 take those term indices and order 6 takes the last
			// term; other orders keep their previous currBtn.
			if (order < 2)
				currBtn = order;
			else if (order == 6)
				currBtn = rotator.nums[rotator.nums.Count - 1];
			txt.text = rotator.names[currBtn];
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		rotator.OnDrag(eventData);
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		time = Time.time;
		rotator.OnPointerDown(eventData);
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		if (Time.time - time < 0.2f)
		{
			rotator.onClick(order, currBtn);
		}
		else
		{
			rotator.OnPointerUp(eventData);
		}
	}

	void Update()
	{
		if (rotator.drag)
		Perform();
	}
	
	public void Perform()
	{
		if (parent.position.x > rotator.offset.position.x)
		{
			if (!img.enabled || !txt.enabled)
			{
				img.enabled = true;
				txt.enabled = true;
				currBtn = rotator.getBtnNum(order, rect.position.y);
				txt.text = rotator.names[currBtn];
			}

			// Image alpha ramps from 0 to 1 between zero and center, and text alpha between root
			// and center; halfway from zero to center gives image alpha 0.5.
			c.a = Mathf.InverseLerp(rotator.zero.position.x, rotator.center.position.x, parent.position.x);
			img.color = c;

			c.a = Mathf.InverseLerp(rotator.root.position.x, rotator.center.position.x, parent.position.x);
			txt.color = c;

			// Scale follows the ramp from scale to center but never drops below 0.5.
			parent.localScale = Vector3.one * Mathf.Clamp(Mathf.InverseLerp(rotator.scale.position.x, rotator.center.position.x, parent.position.x), 0.5f, 1);
		}
		else if (img.enabled || txt.enabled)
		{
			img.enabled = false;
			txt.enabled = false;
			rotator.storeBtnNum(order, currBtn, rect.position.y);
			parent.localScale = Vector3.one * 0.5f;
		}
	}
	
	void firstRun()
	{
		if (parent.position.x > rotator.offset.position.x)
		{
			if (!img.enabled)
			{
				img.enabled = true;
			}

			c.a = Mathf.InverseLerp(rotator.root.position.x, rotator.center.position.x, parent.position.x);
			img.color = c;
			txt.color = c;
			
			parent.localScale = Vector3.one * Mathf.Clamp(Mathf.InverseLerp(rotator.scale.position.x, rotator.center.position.x, parent.position.x), 0.5f, 1);
		}
		else if (img.enabled)
		{
			txt.color = new Color(1, 1, 1, 0);
			img.enabled = false;
			parent.localScale = Vector3.one * 0.5f;
		}
	}
}
