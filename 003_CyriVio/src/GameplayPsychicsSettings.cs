using UnityEngine;

/// <summary>
/// Car handling values tuned from the debug ride panel, kept in the preferences.
/// </summary>
public class GameplayPsychicsSettings : SingletonBehaviour<GameplayPsychicsSettings>
{
	public float maxDriftAngle = 60f;
	public float arcade_spinLimiterForce = 1f;
	public float pro_spinLimiterForce = 1f;

	void Awake()
	{
		maxDriftAngle = PlayerPrefs.GetFloat("gps_maxDriftAngle", maxDriftAngle);
		arcade_spinLimiterForce = PlayerPrefs.GetFloat("gps_arcadeSpin", arcade_spinLimiterForce);
		pro_spinLimiterForce = PlayerPrefs.GetFloat("gps_proSpin", pro_spinLimiterForce);
	}

	public void Save()
	{
		PlayerPrefs.SetFloat("gps_maxDriftAngle", maxDriftAngle);
		PlayerPrefs.SetFloat("gps_arcadeSpin", arcade_spinLimiterForce);
		PlayerPrefs.SetFloat("gps_proSpin", pro_spinLimiterForce);
	}
}
