using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race's bottom pop-ups (GUIBottomPopUp): the queued one of highest priority slides up, the
/// others wait; a dequeued one slides away and the next one shows. The warm-up pop-up is queued at
/// each warm-up and taken away when the warm-up ends.
/// </summary>
public class GUIGameplayBottomPopUp : GUIPanelSingleton<GUIGameplayBottomPopUp>
{
	public GUIBottomPopUp warmUpPopUp;
	public float shownY = 80f;

	List<GUIBottomPopUp> queue = new List<GUIBottomPopUp>();
	GUIBottomPopUp shown;

	public void OnWarmUp()
	{
		Enqueue(warmUpPopUp);
	}

	public void Enqueue(GUIBottomPopUp popUp)
	{
		if (!queue.Contains(popUp))
			queue.Add(popUp);
		ShowNext();
	}

	/// <summary>
	/// Takes the pop-up away; showNext brings up the next queued one.
	/// </summary>
	public void Dequeue(GUIBottomPopUp popUp, bool showNext)
	{
		queue.Remove(popUp);
		popUp.OnDequeue();
		if (shown == popUp)
			shown = null;
		if (showNext)
			ShowNext();
	}

	void Update()
	{
		if (warmUpPopUp != null && queue.Contains(warmUpPopUp) && GameplayController.gameplayState != GamePlay.GameplayState.WARMUP)
			Dequeue(warmUpPopUp, true);
	}

	void ShowNext()
	{
		GUIBottomPopUp top = null;
		foreach (GUIBottomPopUp popUp in queue)
			if (top == null || popUp.priorytet > top.priorytet)
				top = popUp;
		if (top == shown)
			return;
		if (shown != null)
			shown.OnDequeue();
		shown = top;
		if (top != null)
			top.OnEnqueue(shownY);
	}
}
