namespace Settings
{
	/// <summary>
	/// The settings screen's tabs; the values are the toggle indices of GUISettingsInGame.
	/// </summary>
	public enum SettingsType
	{
		CAMERA = 0,
		AUDIO = 1,
		GFX = 2,
		STEARING = 3,
		MISC = 4,
		LANGUAGE = 5
	}
}
