using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message: Run shows the text at full strength and fades it out over the given seconds of
/// game time, then hides the object.
/// </summary>
public class GUIFastFadeout : MonoBehaviour
{
	public Text text;
	float time, left;

	public void Run(float duration, string message)
	{
		if (text != null)
			text.text = message;
		time = left = Mathf.Max(duration, 0.01f);
		gameObject.SetActive(true);
		SetAlpha(1);
	}

	void SetAlpha(float alpha)
	{
		if (text == null)
			return;
		Color color = text.color;
		color.a = alpha;
		text.color = color;
	}

	void Update()
	{
		if (left <= 0)
			return;
		left -= Time.deltaTime;
		SetAlpha(Mathf.Clamp01(left / time));
		if (left <= 0)
			gameObject.SetActive(false);
	}
}
