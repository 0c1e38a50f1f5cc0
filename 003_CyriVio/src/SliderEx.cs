/*
 * A slider whose handle label shows the background text for the current value. Start sets the
 * label using value as an index into backgroundTexts. changeHandleText does the same for a given
 * index when isHandleActive is set. OnEnable falls back to the built-in Arial font when none is
 * assigned.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
						
public class SliderEx : Slider
{
	RectTransform m_Background;
	public int optionsCount = 2;
	public Font font;
	public int fontSize=22;
	public Color handleColor=Color.white;
	public Color handleFontColor=Color.black;
	public Color backgroundColor=Color.grey;
	public Color backgroundFontColor=Color.white;
	public Sprite buttonImage;
	public bool isHandleActive;
	public Text handleText;
	Text _handleText;
	public List<Text> backgroundTexts = new List<Text>();

    public RectTransform Background
    {
        get
        {
            if (m_Background == null)
                m_Background = (RectTransform)transform.Search("Background");
            return m_Background;
        }
        set
        {
            m_Background = value;
        }
    }

	protected override void Start()
	{
		base.Start();
		RefreshHandleText();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if (font == null)
		{
			font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
		}
	}

	public void changeHandleText(int val)
	{
		if(isHandleActive && val <= optionsCount)
			handleText.text = backgroundTexts[val].text;
	}

	public void RefreshHandleText()
	{
		if(handleText != null && backgroundTexts.Count > 0)
			handleText.text = backgroundTexts[(int)value].text;
	}
}
