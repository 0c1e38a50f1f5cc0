namespace GamePlay
{
	/// <summary>
	/// Drift life of track mode: none (other modes), the grace time at the start, filling while
	/// drifting, draining while not, and used up.
	/// </summary>
	public enum LifeState
	{
		NOLIFE,
		INICIATION,
		RECOVERING,
		CONSUMING,
		KILL
	}
}
