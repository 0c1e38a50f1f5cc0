/*
 * Turns a UI Slider into a discrete picker whose steps are the Text labels under a Background
 * layout group. Awake reads that hierarchy, sets the range to the label count, spaces the labels
 * evenly, and sizes the handle and area to match. In play mode it runs once; in the editor it runs
 * on every call. ChangeValue and the value setter call Awake first, so a value can be set before
 * the object wakes. Each change copies the chosen label onto the handle and reports the index
 * through onChangedValue.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class EnumSlider : MonoBehaviour
{
    Text handleText;
    Slider slider;
    RectTransform sliderArea;
    HorizontalLayoutGroup backgroundLayoutGroup;
    RectTransform labelTransform;
    Text[] texts;
    public int handleYDeltaSize =10;
    public int labelOffset =15;
    public int fontSize = 30;
    public int value
    {
        set
        {
            if (slider == null)
            {
                slider = GetComponent<Slider>();
            }
            ChangeValue(value);
        }
    }
    public Action<int> onChangedValue;

    private bool awaked = false;

    void Awake()
    {
        // In play mode the setup runs once; in edit mode Update calls Awake every frame so layout
        // edits show at once.
        if (!awaked ||!Application.isPlaying)
        {
            slider = GetComponent<Slider>();
            // Inactive children too: a value may be set while the slider is hidden and has not
            // woken yet (the steering screen hides the tilt slider in tilt-only mode).
            handleText = slider.handleRect.GetComponentInChildren<Text>(true);
            RectTransform sliderArea = slider.handleRect.transform.parent.GetComponent<RectTransform>();
            backgroundLayoutGroup = transform.FindChild("Background").GetComponent<HorizontalLayoutGroup>();
            texts = backgroundLayoutGroup.GetComponentsInChildren<Text>(true);
            labelTransform = transform.FindChild("Label").GetComponent<RectTransform>();
            slider.minValue = 0;
            // One step per label: three labels give a range of 0 to 2.
            slider.maxValue = texts.Length - 1;
            float rectWidth = backgroundLayoutGroup.GetComponent<RectTransform>().rect.size.x;
            if (texts.Length > 0)
            {
                // Example: a 300-wide background with three labels gives a spacing of 100.
                backgroundLayoutGroup.spacing = rectWidth / texts.Length;
            }

            foreach (var t in texts)
            {
                t.fontSize = fontSize;
            }
            handleText.fontSize = fontSize;
            labelTransform.GetComponent<Text>().fontSize = fontSize;

            // Continuing the example, the slider area is 100 × 2 = 200 wide and as tall as the
            // background.
            sliderArea.sizeDelta = Vector2.right*backgroundLayoutGroup.spacing * (texts.Length -1) + Vector2.up*backgroundLayoutGroup.GetComponent<RectTransform>().rect.size.y;
            // The handle is one spacing (100) wide and handleYDeltaSize tall.
            slider.handleRect.sizeDelta = Vector2.right * backgroundLayoutGroup.spacing + Vector2.up * handleYDeltaSize;
            // Places the label left of centre by half the background width plus labelOffset: -(15
            // + 150) = -165 in the example.
            labelTransform.anchoredPosition = -Vector2.right * (labelOffset+rectWidth/2);
            // Awake can run many times, so old listeners are dropped first to avoid duplicate
            // callbacks.
            slider.onValueChanged.RemoveAllListeners();
            slider.onValueChanged.AddListener((u) =>
            {
                // The handle text follows every change; ChangeValue also updates it directly.
                if (onChangedValue != null)
                {
                    onChangedValue((int) u);
                }
                ChangeTextHandle((int) u);
            });
            awaked = true;
        }
    }

    void ChangeTextHandle(int id)
    {
        // id must lie within texts; the slider's 0 to texts.Length - 1 range keeps it there.
        handleText.text = texts[id].text;
    }
    public void ChangeValue(int enumVal)
    {
        // Makes sure the references exist even when the object has not woken yet.
        Awake();
        slider.value = enumVal;
        ChangeTextHandle(enumVal);
    }

    void Update()
    {
        if (!Application.isPlaying)
        {
            Awake();
            ChangeTextHandle((int)slider.value);
        }
    }
}
