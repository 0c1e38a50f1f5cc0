/*
 * Turns a set of child buttons into a wheel the user spins by dragging. On release it eases to the
 * button furthest right; on a tap it eases to that button's slot. Inicialize must run first: it
 * localizes the terms, gathers the GUI_RotatorButton under each active slot, and places the
 * center, offset, zero and scale markers that GUI_RotatorButton.Perform uses for fading and
 * scaling. Until then, Start keeps the component disabled. While drag is set, the pointer handlers
 * rotate root directly; otherwise Update eases the angle towards desiredAngle and calls Perform on
 * every button. There can be fewer buttons than terms, so storeBtnNum and getBtnNum keep lastUp
 * and lastDown to give a reappearing button the next term in circular order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

using System;
using I2.Loc;

public class GUI_Rotator : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	[NonSerialized]
	public GUI_RotatorButton[] rotatorButtons;

	[NonSerialized]
	public List<int> nums = new List<int>();

	[HideInNormalInspector]
	public RectTransform content;
	
	public RectTransform center;
	public RectTransform offset;
	public RectTransform scale;
	public RectTransform zero;

	bool inOnValueChanged;
	bool inOnClick;

	[NonSerialized]
	public string[] names;

	[NonSerialized]
	public List<string> terms;

	Vector2 pos = new Vector2();

	/// <summary>
	/// lastUp and lastDown hold the term index handed to the next button entering above or below
	/// root.
	/// </summary>
	int lastUp;
	int lastDown;
	int btnCount;
	int currOption;
	/// <summary>
	/// A click that changes the option raises only OnValueChanged. A click on the current option
	/// raises only OnClick; inOnClick is set while OnClick runs, so a change made by it is not
	/// reported.
	/// </summary>
	public int CurrOption
	{
		get { return currOption; }
		set {
			if (currOption != value) {
				currOption = value;
				if (OnValueChanged != null)
				{
					if (!inOnClick)
					{
						inOnValueChanged = true;
						OnValueChanged();
					}
					else
					{
						inOnClick = false;
					}
				}
			}
		}
	}
	
	float baseAngle;
	float startAngle;
	float desiredAngle;
	float snapAngle;
	
	Vector3 newRot = new Vector3();

	public System.Action OnClick;
	public System.Action OnValueChanged;

	[HideInInspector]
	public RectTransform root;
	[HideInInspector]
	public RectTransform parent;

	public void Localize()
	{
		names = I2.Loc.AiUtilities.TranslateTermList(terms);
	}

	public void Inicialize(List<string> terms)
	{
		this.terms = terms;
		Localize();

		root = GetComponent<RectTransform>();
		parent = transform.parent.GetComponent<RectTransform>();
		
		btnCount = content.childCount;
		// Divides the circle by the child count taken before inactive slots are removed; for
		// example, 8 children give 45 degrees.
		snapAngle = 360f / btnCount;
		
		rotatorButtons = new GUI_RotatorButton[btnCount];
		Transform child;
		// notUsed counts the slots skipped so far, so found buttons are packed to the front of the
		// array.
		int notUsed = 0;
		for (int i = 0; i < btnCount; i++)
		{
			// The button sits on the slot's first child, or one level deeper on that child's first
			// child.
			child = content.GetChild(i).GetChild(0);
			if (child.gameObject.activeSelf) {
				rotatorButtons[i - notUsed] = child.GetComponent<GUI_RotatorButton>();
				if (!rotatorButtons[i - notUsed]) {
					rotatorButtons[i - notUsed] = child.GetChild(0).GetComponent<GUI_RotatorButton>();
				}
				if (rotatorButtons[i - notUsed])
					rotatorButtons[i - notUsed].rotator =  this;
				if (!rotatorButtons[i - notUsed]) {
					notUsed++;
				}
			} else {
				notUsed++;
			}
		}
		btnCount -= notUsed;
		// Slots without a button are dropped, so every entry left is a button.
		Array.Resize(ref rotatorButtons, btnCount);
		nums = new List<int>();
		// nums is the circular list of term indices 0 to terms.Count-1; storeBtnNum indexes it by
		// value, which relies on nums[i] being i.
		for (int i = 0; i < terms.Count; i++)
		nums.Add(i);
		
		// Center is aligned horizontally with the first button's slot. Offset is at half root's x
		// plus one, zero at 0.4 of root's x, and scale at 0.8 of center's x; for example, root x
		// 200 puts offset at 101 and zero at 80.
		center.position = new Vector3(rotatorButtons[0].transform.parent.position.x, root.position.y, root.position.z);
		offset.anchoredPosition = new Vector2(root.anchoredPosition.x * 0.5f + 1, root.anchoredPosition.y);
		zero.anchoredPosition = new Vector2(root.anchoredPosition.x * 0.4f, root.anchoredPosition.y);
		scale.anchoredPosition = new Vector2(center.anchoredPosition.x * 0.8f, root.anchoredPosition.y);

		inicialized = true;
		this.enabled = true;
	}

	void Start()
	{
		// Stays disabled unless Inicialize already ran, so Update never touches unset buttons.
		this.enabled = inicialized;
	}

	public bool drag;
	public bool inicialized;
	public void OnDrag(PointerEventData eventData)
	{
		pos.x = root.position.x;
		pos.y = root.position.y;
		pos = eventData.position - pos;
		
		// The pointer's angle around root minus its angle at press time, added to the start
		// rotation, keeps the wheel turning with the finger.
		float angle = (Mathf.Atan2(pos.y, pos.x)) * Mathf.Rad2Deg - baseAngle;
		
		 newRot.z = startAngle + angle;
		 root.eulerAngles = newRot;
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		drag = true;
		startAngle = root.eulerAngles.z;
		
		pos.x = root.position.x;
		pos.y = root.position.y;
		pos = eventData.position - pos;
		
		baseAngle = Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg;
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		drag = false;
		// Picks the button with the largest x. Subtracting its angle around root from the current
		// rotation brings it onto root's horizontal axis; for example, rotation 10 with the button
		// at 30 degrees gives a target of -20.
		int i = findClosest();
		CurrOption = rotatorButtons[i].currBtn;
		
		pos.x = rotatorButtons[i].rect.position.x - root.position.x;
		pos.y = rotatorButtons[i].rect.position.y - root.position.y;
		
		desiredAngle = transform.eulerAngles.z - (Mathf.Atan2(pos.y, pos.x)) * Mathf.Rad2Deg;
		startAngle = root.eulerAngles.z;
	}
	
	public void onClick(int order, int num)
	{
		drag = false;
		CurrOption = num;
		// The target is the button's order times snapAngle; for example, order 2 with 45-degree
		// slots gives 90.
		desiredAngle = order * snapAngle;
		if (OnClick != null) {
			if (!inOnValueChanged)
			{
				inOnClick = true;
				OnClick();
				inOnClick = false;
			}
			else
			{
				inOnValueChanged = false;
			}
		}
	}

	int findClosest()
	{
		// Starts from zero's x, so index 0 is returned when no button lies to the right of zero.
		float val = zero.position.x;
		int index = 0;

		for (int i = 0; i < rotatorButtons.Length; i++)
		{
			if (rotatorButtons[i].rect.position.x > val)
			{
				val = rotatorButtons[i].rect.position.x;
				index = i;
			}
		}
		return index;
	}
	
	public void storeBtnNum(int order, int num, float btnY)
	{
		// A button leaving above root stores the term after its own as lastUp, and one leaving
		// below stores the term before as lastDown, wrapping at both ends; with 5 terms, term 4
		// leaving above gives lastUp 0.
		if (btnY > root.position.y)
		{
			if (num == nums[nums.Count - 1])
				lastUp = nums[0];
			else
				lastUp = nums[num + 1];
		}
		else
		{
			if (num == nums[0])
				lastDown = nums[nums.Count - 1];
			else
				lastDown = nums[num - 1];
		}
	}
	
	public int getBtnNum(int order, float btnY)
	{
		// Steps the stored value back the other way before returning it, so a button re-entering
		// above gets lastUp-1 and one below gets lastDown+1, again wrapping.
		if (btnY > root.position.y)
		{
			if (lastUp == nums[0])
				lastUp = nums[nums.Count - 1];
			else
				lastUp -= 1;
			return lastUp;
		}
		if (lastDown == nums[nums.Count - 1])
			lastDown = nums[0];
		else
			lastDown += 1;
		return lastDown;
	}


	
	void Update()
	{
		if (!drag)
		{
			LerpAngle();
		}
	}
	
	void LerpAngle()
	{
		// Eases at a rate of 6 per second of frame time until the raw difference is 0.1 degrees or
		// less; buttons are refreshed only while it still moves.
		float diff = Mathf.Abs(desiredAngle - transform.eulerAngles.z);
		if (diff > 0.1f)
		{
			float angle = Mathf.LerpAngle(transform.eulerAngles.z, desiredAngle, Time.deltaTime * (6));
			
			newRot.z = angle;
			root.eulerAngles = newRot;
			
			for (int i = 0; i < btnCount; i++)
			{
				rotatorButtons[i].Perform();
			}
		}
	}

	public void Reset(int option)
	{
		CurrOption = option;

		// Root snaps to 0 at once while desiredAngle is set to the option's slot, so Update then
		// eases the wheel there.
		newRot.z = 0; 
		desiredAngle = nums[option] * snapAngle;
		root.eulerAngles = newRot;

		for (int i = 0; i < btnCount; i++)
		{
			rotatorButtons[i].Prepare(this);
			rotatorButtons[i].Perform();
		}
		
		// Seeds the wrap counters with the last and second terms, so nums needs at least two
		// entries.
		lastUp = nums[nums.Count - 1];
		lastDown = nums[1];
	}
}
