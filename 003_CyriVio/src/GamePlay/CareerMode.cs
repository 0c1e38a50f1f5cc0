namespace GamePlay {
	/// <summary>
	/// The career modes of the ride screen. The tutorial variants fold onto their main mode.
	/// </summary>
	public enum CareerMode {
		FREESTYLE,
		ZONE,
		TRACK,
		TOURNAMENT,
		ZONETUTORIAL,
		TRACKTUTORIAL,
		TOURNAMENTTUTORIAL,
		NULL
	}
}
