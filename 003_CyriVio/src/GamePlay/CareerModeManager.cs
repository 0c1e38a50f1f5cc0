using UnityEngine;

namespace GamePlay {
	/// <summary>
	/// The career mode of the chosen ride. It is kept in the preferences, so the ride screen reopens on
	/// the last mode after a restart.
	/// </summary>
	public static class CareerModeManager {
		const string preffName = "career_mode";

		public static CareerMode careerMode {
			get { return (CareerMode)PlayerPrefs.GetInt(preffName, (int)CareerMode.ZONE); }
			set { PlayerPrefs.SetInt(preffName, (int)value); }
		}
	}
}
