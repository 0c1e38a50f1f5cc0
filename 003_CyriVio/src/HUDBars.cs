using GamePlay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's bars: drift quality, the time shift charge and, in track mode, the drift life.
/// </summary>
public class HUDBars : MonoBehaviour
{
	public HUDLifeBar lifeBarPanel;
	public Slider driftBar;
	public Slider timeShiftBar;

	CareerMode _careerMode;
	public CareerMode careerMode
	{
		get { return _careerMode; }
		set
		{
			_careerMode = value;
			lifeBarPanel.SetActive(value == CareerMode.TRACK, true);
		}
	}

	void Update()
	{
		PointsCollector collector = PointsCollector.instance;
		if (collector != null)
			driftBar.value = collector.driftQuality;
		timeShiftBar.value = PlayerResources.timeShift.uniformValue;
		if (careerMode == CareerMode.TRACK && lifeBarPanel.gameObject.activeSelf)
			lifeBarPanel.SwitchLifeInfo(LifeController.lifeState);
	}
}
