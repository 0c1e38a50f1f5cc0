using UnityEngine;
using GamePlay;

/// <summary>
/// The place of one season in the race scene (a child of GameplaySceneController). For a zone or
/// track level only the makers of its season stay active; a maker without a season name serves all.
/// </summary>
public class LevelsMaker : MonoBehaviour
{
	public string seasonName;

	void Awake()
	{
		Level level = LevelsManager.instance.currentLevel;
		if (level != null && !string.IsNullOrEmpty(seasonName) && level.careerMode != CareerMode.FREESTYLE && !level.isTutorial)
			gameObject.SetActive(level.seasonName == seasonName);
	}
}
