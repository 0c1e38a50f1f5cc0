using GamePlay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The warm-up countdown: from GameplaySettings.warmapTime down to zero in game time (a pause stops
/// it), then the race starts (GameplayController.OnEndWarmap). Each warm-up starts it again.
/// </summary>
public class HUDCountingPanel : GUIPanel
{
	public Text countText;
	float left;

	public override void Awake()
	{
		base.Awake();
		GameplayController.onGameplayStateChanged += OnGameplayStateChanged;
	}

	void OnDestroy()
	{
		GameplayController.onGameplayStateChanged -= OnGameplayStateChanged;
	}

	void OnGameplayStateChanged(GameplayState state)
	{
		if (state == GameplayState.WARMUP)
			left = SingletonBehaviour<GameplaySettings>.instance.warmapTime;
	}

	public override void Activate(bool instant = false)
	{
		base.Activate(instant);
		if (GameplayController.gameplayState == GameplayState.WARMUP && left <= 0)
			OnGameplayStateChanged(GameplayState.WARMUP);
	}

	void Update()
	{
		if (GameplayController.gameplayState != GameplayState.WARMUP || left <= 0)
			return;
		left -= Time.deltaTime;
		countText.text = Mathf.CeilToInt(Mathf.Max(left, 0)).ToString();
		if (left <= 0)
			GameplayController.OnEndWarmap();
	}
}
