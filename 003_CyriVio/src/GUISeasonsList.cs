/*
 * Builds a scrollable list of level icons for one career mode and tracks the selected one. Awake
 * picks the icon prefab from GUIChooseMission by mode. SetupPanels then loads levels through
 * LevelsManager and instantiates headers, icons, season end markers and separators into content in
 * order. Selecting an icon records its level, centers it in the scroll view after a skipped frame
 * and reports the level to GUIChooseMission. Activate re-applies the selection only once the icons
 * exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GamePlay;

public class GUISeasonsList : GUIPanel {
	[System.NonSerialized]
	public List<GUILevelIcon> allLevelIcons;
	ScrollRect _scroll;
	public CareerMode careerMode = CareerMode.ZONE;
	/// <summary>
	/// This becomes true only at the end of SetupPanels. Activate checks it so Select never runs
	/// over a list that is not built yet.
	/// </summary>
	bool iconsInicialized = false;
	public RectTransform content;
	GUILevelIcon icon_prefab;
	[System.NonSerialized]
	Level selectedLevel;
	[System.NonSerialized]
	GUILevelIcon lastSelectedLevelIcon;

	/// <summary>
	/// The ScrollRect on this object is looked up on first access and cached.
	/// </summary>
	ScrollRect scroll{
		get{
			return _scroll = _scroll ?? GetComponent<ScrollRect>();
		}
	}

	ScrollRectEnsureVisible _scrollRectEnsureVisible;
	ScrollRectEnsureVisible scrollRectEnsureVisible {
		get {
			return _scrollRectEnsureVisible = _scrollRectEnsureVisible ?? GetComponent<ScrollRectEnsureVisible>();
		}
	}

	public override void Activate(bool instant = false)
	{
		base.Activate(instant);
		if(iconsInicialized)
		{
			Select();
		}
	}

	public override void Awake()
	{
		base.Awake();
		// NULL leaves icon_prefab unset, and SetupPanels builds
		// no icons for that mode.
		switch(careerMode)
		{
			// TOURNAMENT reuses the track icon, and the three tutorial modes share one tutorial
			// icon.
			case CareerMode.ZONE : icon_prefab =  GUIChooseMission.instance.icon_zone; break;
			case CareerMode.TRACK : icon_prefab =  GUIChooseMission.instance.icon_track; break;
			case CareerMode.TOURNAMENT : icon_prefab =  GUIChooseMission.instance.icon_track; break;
			case CareerMode.ZONETUTORIAL : icon_prefab =  GUIChooseMission.instance.icon_tutorial; break;
			case CareerMode.TRACKTUTORIAL : icon_prefab =  GUIChooseMission.instance.icon_tutorial; break;
			case CareerMode.TOURNAMENTTUTORIAL : icon_prefab =  GUIChooseMission.instance.icon_tutorial; break;
			case CareerMode.FREESTYLE : icon_prefab =  GUIChooseMission.instance.icon_freestyle; break;
			case CareerMode.NULL : break;
		}
		SetupPanels();
	}
	void PutTransfrom(RectTransform recTransform)
	{
		// SetParent keeps the world transform, so localScale is reset to one to keep instantiated
		// prefabs at unit scale inside content.
		recTransform.SetParent(content);
		recTransform.localScale = Vector3.one;
	}
	/// <summary>
	/// Appends one deselected icon for a single level to allLevelIcons.
	/// </summary>
	void InstantiateTutorialIcons(Level level)
	{		
		GUILevelIcon icon = Instantiate(icon_prefab);
		RectTransform levelRecTransform = icon.GetComponent<RectTransform>();
		PutTransfrom(levelRecTransform);
		allLevelIcons.Add(icon);
		icon.owner = this;
		icon.SetLevel(level);
		icon.selected = false;
	}
	void InstantiateLevelIcons(List<Level> levels){
		int index = allLevelIcons.Count;
		foreach(Level level in levels){
			GUILevelIcon icon = Instantiate(icon_prefab);
			RectTransform levelRecTransform = icon.GetComponent<RectTransform>();

			PutTransfrom(levelRecTransform);
			allLevelIcons.Add(icon);
			icon.owner = this;
			icon.SetLevel(level);
			icon.selected = false;
			
			
			index++;
		}
		// This loops over the whole list, not just the new icons. Icons from the tutorial block
		// and from earlier seasons are activated again on every call.
		foreach(GUILevelIcon icon in allLevelIcons){
			icon.Activate();
		}
	}
	/// <summary>
	/// Selects the stored level, or the mode's last level when none is stored. If no icon matches,
	/// the first icon, if there is one, is selected.
	/// </summary>
	public void Select()
	{
		if(selectedLevel == null) 
			selectedLevel = LevelsManager.instance.GetLastLevelByMode(careerMode);
		
		// The first icon whose level matches wins. Any later icon for the same level is
		// deselected.
		bool selectedIconNotFounded = true;
		
		foreach(GUILevelIcon icon in allLevelIcons)
		{
			if(selectedIconNotFounded && icon.level == selectedLevel)
			{
				icon.selected = true;
				selectedIconNotFounded = false;
				lastSelectedLevelIcon = icon;
			}
			else{
				icon.selected = false;
			}
		}
		// If the stored level has no icon, the first icon is selected instead. In ZONE mode that
		// is the tutorial icon.
		if(selectedIconNotFounded && allLevelIcons.Count > 0)
		{
			allLevelIcons[0].selected = true;
			lastSelectedLevelIcon = allLevelIcons[0];
			for(int i = 1; i < allLevelIcons.Count; i++)
			{
				allLevelIcons[i].selected = false;
			}
		}
		OnSelectedIcon();
	}
	public void Select(GUILevelIcon levelIcon)
	{
		// With no stored level, this falls back to the current level. A null icon leaves the flags
		// unchanged and only re-reports. An icon that is not in the list deselects all icons while
		// lastSelectedLevelIcon keeps its previous value.
		if(selectedLevel == null)
		{
			selectedLevel = LevelsManager.instance.currentLevel;
		}
		if(levelIcon != null)
		{
			foreach(GUILevelIcon icon in allLevelIcons)
			{
				icon.selected = icon == levelIcon;
				if(icon.selected) { lastSelectedLevelIcon = icon;}
			}
		}
		OnSelectedIcon();
	}
	void OnSelectedIcon()
	{
		// With no selected icon, selectedLevel is passed on unchanged and may be null.
		if(lastSelectedLevelIcon != null)
		{
			selectedLevel = lastSelectedLevelIcon.level;
			// The closure reads the field when it runs, so it centers whichever icon is last
			// selected one frame later.
			gameObject.InvokeSkipFrame(delegate{
				scrollRectEnsureVisible.CenterOnItem(lastSelectedLevelIcon.GetComponent<RectTransform>());
			});
			
		}
		GUIChooseMission.instance.OnSelectedLevel(selectedLevel);
	}



	void SetupFreeStyleList()
	{
		InstantiateLevelIcons(LevelsManager.instance.frystyleModeManager.pureLevels);
	}
	void SetupSeasonList(Season season) {
		// Each season adds its title text, its level icons, an end marker set up with the season,
		// and a separator.
		Text text = Instantiate(GUIChooseMission.instance.seasonBeginList);
		text.text = season.seasonName;
		PutTransfrom(text.GetComponent<RectTransform>());
		InstantiateLevelIcons(season.pureLevels);
		
		GUISeasonListEnd seasonEnd = Instantiate(GUIChooseMission.instance.seasonEndList);
		
		seasonEnd.Setup(season);
		PutTransfrom(seasonEnd.recTransform);

		PutTransfrom(Instantiate(GUIChooseMission.instance.separator));
	}
	void SetupTutorialList()
	{
		Text text = Instantiate(GUIChooseMission.instance.seasonBeginList);
		// The header text comes from a localization key and is upper-cased invariantly.
		text.text = I2.Loc.ScriptLocalization.Get("tutorial/tutorial").ToUpperInvariant();
		PutTransfrom(text.GetComponent<RectTransform>());
		
		// Every tutorial mode shows only the zone tutorial level.
		InstantiateTutorialIcons(LevelsManager.instance.zoneTutorialLevel);


		PutTransfrom(Instantiate(GUIChooseMission.instance.separator));
	}

  void SetupPanels()
	{
		iconsInicialized = false;
		// A new list is started, so icons from any earlier build are no longer tracked for
		// selection.
		allLevelIcons = new List<GUILevelIcon>();
    PutTransfrom(Instantiate(GUIChooseMission.instance.separator));
		// Levels are loaded before any season manager is read below. The switch depends on this
		// order.
		LevelsManager.instance.Load();
    PutTransfrom(Instantiate(GUIChooseMission.instance.separator));

    switch (careerMode)
		{
			case CareerMode.FREESTYLE:  //     FREESTYLE
				SetupFreeStyleList();
			break;
			// Zone mode lists the tutorial first, then each enabled zone season. Disabled seasons
			// get no block.
			case CareerMode.ZONE:  //     FREERIDE_ZONE
				SetupTutorialList();
				List<ZonesSeason> zonesSeasons = LevelsManager.instance.zoneSeasonManager.seasons;
				foreach(ZonesSeason season in zonesSeasons)
				{
					if(season.enabled)
					SetupSeasonList(season);
				}
				break;
			case CareerMode.ZONETUTORIAL: case CareerMode.TRACKTUTORIAL: case CareerMode.TOURNAMENTTUTORIAL:
				SetupTutorialList();
				break;
			// TOURNAMENT falls through and builds the same track season list.
			case CareerMode.TOURNAMENT:
			case CareerMode.TRACK:// FREERIDE_TRACK
				List<TracksSeason> tracksSeasons = LevelsManager.instance.trackSeasonManager.seasons;
				foreach(TracksSeason season in tracksSeasons)
				{
					if(season.enabled)
					SetupSeasonList(season);
				}
				break;
		}
    
    	PutTransfrom(Instantiate(GUIChooseMission.instance.separator));	
		// The flag is set before Select so later Activate calls reselect. Select also reports the
		// level to GUIChooseMission already during Awake.
		iconsInicialized = true;
		Select();
	}
}
