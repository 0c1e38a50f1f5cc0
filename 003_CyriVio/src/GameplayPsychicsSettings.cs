using UnityEngine;

/// <summary>
/// Car handling values tuned from the debug ride panel, kept in the preferences.
/// </summary>
public class GameplayPsychicsSettings : SingletonBehaviour<GameplayPsychicsSettings>
{
	[AutoPlayerPreff("gps_maxDriftAngle", 60f)]
	public float maxDriftAngle = 60f;
	[AutoPlayerPreff("gps_arcadeSpin", 1f)]
	public float arcade_spinLimiterForce = 1f;
	[AutoPlayerPreff("gps_proSpin", 1f)]
	public float pro_spinLimiterForce = 1f;

	void Awake()
	{
		this.LoadPrefs();
	}

	public void Save()
	{
		this.SavePrefs();
	}
}
