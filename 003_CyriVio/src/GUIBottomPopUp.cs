/*
 * Slides a bottom pop-up toward a target y using unscaled time, so it also moves while the game is
 * paused. OnEnqueue shows it and starts a 1.5 second countdown. OnDequeue sends it to -160, and it
 * hides itself once it arrives there.
 */
using UnityEngine;

public class GUIBottomPopUp : MonoBehaviour
{
	RectTransform _recTransform;
	RectTransform recTransform
	{
		get 
		{
			return _recTransform = _recTransform == null ? 
				GetComponent<RectTransform>() : _recTransform;
		}
	}

	bool poped;

	public bool autoFade;
	float fadeTime;
	public int priorytet;
	[System.NonSerialized]
	public float yTarget = -80;


	public void OnEnqueue(float yTarget)
	{
		poped = true;
		this.yTarget = yTarget;
		gameObject.SetActive (true);
		fadeTime = 1.5f;
	}

	public void OnDequeue()
	{
		poped = false;
		yTarget = -160;
	}

	void Update()
	{
		if(Mathf.Abs (recTransform.anchoredPosition.y - yTarget) > 0.01f)
		{
			// Multiplying Vector2.up by y also sets x to 0.
			recTransform.anchoredPosition = Vector2.up * Mathf.Lerp (recTransform.anchoredPosition.y, yTarget, Time.unscaledDeltaTime * 20);
		}
		else if(!poped)
		{
			gameObject.SetActive (false);
		}

		if(poped && autoFade)
		{
			fadeTime -= Time.unscaledDeltaTime;
			if(fadeTime < 0)
			{
				GUIGameplayBottomPopUp.instance.Dequeue (this, true);
			}
		}
	}
}
