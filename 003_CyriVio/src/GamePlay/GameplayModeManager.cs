namespace GamePlay
{
	/// <summary>
	/// The mode of the race being started; the ranks name the rival after it. A single race with
	/// a ghost to ride (GhostController.Enabled) is a ghost race.
	/// </summary>
	public static class GameplayModeManager
	{
		static GameplayMode _gameplayMode = GameplayMode.SINGLE;

		public static GameplayMode gameplayMode
		{
			get { return _gameplayMode == GameplayMode.SINGLE && GhostController.Enabled ? GameplayMode.GHOST : _gameplayMode; }
			set { _gameplayMode = value; }
		}
	}
}
