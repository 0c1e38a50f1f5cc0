using System.Collections;
using UnityEngine;

/// <summary>
/// The screen-wide blink between scenes; it lives across scene loads. LoadScene fades to black,
/// lets the held scene activate, and fades back in on the new scene.
/// </summary>
public class GUIGlobalBlink : IndependetSingletonBehaviour<GUIGlobalBlink>
{
	public enum TransitionType
	{
		NONE,
		FADE_BLINK
	}

	public float blinkTime = 0.25f;

	CanvasGroup group { get { return GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>(); } }

	public void LoadScene(TransitionType transition, AsyncOperation operation)
	{
		StartCoroutine(Load(transition, operation));
	}

	IEnumerator Fade(float from, float to)
	{
		for (float t = 0; t < blinkTime; t += Time.unscaledDeltaTime)
		{
			group.alpha = Mathf.Lerp(from, to, t / blinkTime);
			yield return null;
		}
		group.alpha = to;
	}

	IEnumerator Load(TransitionType transition, AsyncOperation operation)
	{
		if (transition == TransitionType.FADE_BLINK)
			yield return Fade(0, 1);
		operation.allowSceneActivation = true;
		yield return operation;
		if (transition == TransitionType.FADE_BLINK)
			yield return Fade(1, 0);
	}
}
