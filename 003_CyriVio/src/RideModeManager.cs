using UnityEngine;

/// <summary>
/// The chosen handling (RideMode), kept in the preferences; the race car is built with its
/// controller.
/// </summary>
public static class RideModeManager
{
	public static RideMode rideMode
	{
		get { return (RideMode)PlayerPrefs.GetInt("ride_mode", (int)RideMode.ARCADE); }
		set { PlayerPrefs.SetInt("ride_mode", (int)value); }
	}
}
