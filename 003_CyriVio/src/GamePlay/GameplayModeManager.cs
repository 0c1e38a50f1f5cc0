namespace GamePlay
{
	/// <summary>
	/// The mode of the race being started; the ranks name the rival after it.
	/// </summary>
	public static class GameplayModeManager
	{
		public static GameplayMode gameplayMode = GameplayMode.SINGLE;
	}
}
