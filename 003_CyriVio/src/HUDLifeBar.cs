using GamePlay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The drift life bar of track mode: it fills with the remaining life and is coloured by the life
/// state (protected at the start, recovering while drifting, dropping otherwise).
/// </summary>
public class HUDLifeBar : GUIPanel
{
	public Slider lifeBar;
	public Image fill;
	public Text stateText;

	public LifeState state { get; private set; }

	public void SwitchLifeInfo(LifeState lifeState)
	{
		state = lifeState;
		HUDView hud = SingletonBehaviour<HUDView>.instance;
		switch (lifeState)
		{
			case LifeState.INICIATION: fill.color = hud.LifeProtectorColor; break;
			case LifeState.RECOVERING: fill.color = hud.LifeRecoverColor; break;
			case LifeState.CONSUMING:
			case LifeState.KILL: fill.color = hud.LifeDropColor; break;
		}
		stateText.text = lifeState.ToString();
		PointsCollector collector = PointsCollector.instance;
		lifeBar.value = collector == null || lifeState == LifeState.INICIATION ? 1f : collector.DriftLifeRatio;
	}
}
