/*
 * Shows the player's time-shift resource on up to three optional widgets. It refreshes when
 * enabled and on each timeShift.OnChanged, and stays subscribed until it is disabled.
 */
using UnityEngine;

public class BulletTimeInfo : MonoBehaviour {

	public NumberDigitPanel fullTime;

	public NumberDigitPanel timeForUse;

	public ProgressBar progressBar;

	public int secTenths = 4;

	private int exponent = 1;
	
	void OnEnable()
	{
		// exponent becomes 10^secTenths, so with 4 a time left of 1.25 s shows as 12500.
		exponent = 1;
		for (int i = 0; i<secTenths; i++)
		{
			exponent *= 10;
		}

		if (timeForUse != null) {
			timeForUse.secTenths = secTenths;
		}
		GamePlay.PlayerResources.timeShift.OnChanged += Refresh;
		Refresh ();
	}

	void OnDisable()
	{
		GamePlay.PlayerResources.timeShift.OnChanged -= Refresh;
	}
	
	void Refresh () {
	
		if (fullTime != null)
		{
			fullTime.value = (int)(GamePlay.PlayerResources.timeShift.timeToRespanInSec);
		}

		if (timeForUse != null)
		{
			timeForUse.value = (int)(exponent * GamePlay.PlayerResources.timeShift.timeLeftInSec);
		}

		if (progressBar != null)
		{
			progressBar.value = GamePlay.PlayerResources.timeShift.uniformValue;
		}
	}
}
