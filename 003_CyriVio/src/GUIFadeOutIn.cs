using UnityEngine;

/// <summary>
/// A tip that pulses (fades out and in) while shown; instant starts it at full strength, else it
/// fades in. Show may be called every frame: a shown tip
/// goes on pulsing.
/// </summary>
public class GUIFadeOutIn : MonoBehaviour
{
	public float period = 1f;
	CanvasGroup group;
	float phase;

	public bool shown { get { return gameObject.activeSelf; } }

	public void Show(bool instant)
	{
		if (shown)
			return;
		phase = instant ? 0f : 0.5f;
		gameObject.SetActive(true);
		Apply();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void Apply()
	{
		group = group ?? GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();
		group.alpha = 0.5f + 0.5f * Mathf.Cos(phase * 2 * Mathf.PI);
	}

	void Update()
	{
		phase += Time.unscaledDeltaTime / period;
		Apply();
	}
}
