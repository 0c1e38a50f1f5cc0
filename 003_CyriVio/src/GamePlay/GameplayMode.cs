namespace GamePlay
{
	/// <summary>
	/// Who the race is compared with: the player's own best, a recorded ghost, or an online rival.
	/// </summary>
	public enum GameplayMode
	{
		SINGLE,
		GHOST,
		MULTIPLAYER
	}
}
