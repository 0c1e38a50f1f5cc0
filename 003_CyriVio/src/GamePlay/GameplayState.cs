namespace GamePlay
{
	/// <summary>
	/// The race's flow: start, warm-up countdown, the life grace time of track mode, play, and the
	/// three ways a race ends.
	/// </summary>
	public enum GameplayState
	{
		STARTGAME,
		WARMUP,
		INICIATION,
		INGAME,
		ENDOFTIME,
		ENDOFLIFE,
		SUCCESS
	}
}
