using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GamePlay;

/// <summary>
/// One level in a GUISeasonsList: its number (or freestyle name), best score, stars, lock state and
/// free rides. A tap selects it in its list.
/// </summary>
public class GUILevelIcon : GUIPanel, IPointerClickHandler
{
	public Text levelNumber;
	public Text bestScore;
	public Text freeRides;
	public GameObject[] stars = new GameObject[0];
	public GUIPanel lockedPanel;
	public GUIPanel selectedPanel;

	[System.NonSerialized]
	public GUISeasonsList owner;
	[System.NonSerialized]
	public Level level;

	bool _selected;
	public bool selected
	{
		get { return _selected; }
		set
		{
			_selected = value;
			selectedPanel.SetActive(value, false);
		}
	}

	/// <summary>
	/// The icon is named after the level, so each icon has its own path in the list.
	/// </summary>
	public void SetLevel(Level level)
	{
		this.level = level;
		level.activeLevelIcon = this;
		gameObject.name = level.preffName;
		Refresh();
	}

	public override void Activate(bool instant = false)
	{
		base.Activate(instant);
		Refresh();
	}

	/// <summary>
	/// Redraws the lock state, e.g. after a ride was earned or the level was unlocked.
	/// </summary>
	public void OnAvilableStateChanged(bool instant)
	{
		if (level == null)
			return;
		lockedPanel.SetActive(!level.unlocked, instant);
		freeRides.text = level.unlockedByFreeRides ? level.freeRidesAmount.ToString() : "";
	}

	void Refresh()
	{
		if (level == null)
			return;
		FreestyleLevel freestyle = level as FreestyleLevel;
		levelNumber.text = freestyle != null ? freestyle.freeStyleLevelName : level.isTutorial ? "T" : level.priority.ToString();
		bestScore.text = level.levelStatistic.BestScore.ToString();
		int starsCollected = level.starsInfo.StarsCollected(level.levelStatistic.BestScore);
		for (int i = 0; i < stars.Length; i++)
			stars[i].SetActive(i < starsCollected);
		OnAvilableStateChanged(true);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (owner != null)
			owner.Select(this);
	}
}
