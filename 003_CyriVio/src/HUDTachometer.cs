using GamePlay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The car's speed in the chosen unit, and its gear (R in reverse).
/// </summary>
public class HUDTachometer : MonoBehaviour
{
	public Text speedText;
	public Text unitText;
	public Text gearText;
	public SpeedLocalization speedLocalization = SpeedLocalization.KMPH;

	public float speed
	{
		get { return speedLocalization == SpeedLocalization.KMPH ? PlayerCar.RigInfo.speedKMPH : PlayerCar.RigInfo.speedKMPH / 1.609344f; }
	}

	void Update()
	{
		speedText.text = Mathf.RoundToInt(speed).ToString();
		unitText.text = speedLocalization == SpeedLocalization.KMPH ? "km/h" : "mph";
		gearText.text = PlayerCar.RigInfo.gearBox < 0 ? "R" : PlayerCar.RigInfo.gearBox.ToString();
	}
}
