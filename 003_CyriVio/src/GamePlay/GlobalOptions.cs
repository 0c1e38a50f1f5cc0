using UnityEngine;

namespace GamePlay
{
	/// <summary>
	/// Debug switches: short times, a clock and life that never run out, a fixed point scale, and the
	/// debug panels of the scene.
	/// </summary>
	public class GlobalOptions : SingletonBehaviour<GlobalOptions>
	{
		public static bool fastTime;
		public static bool testingTrack;
		public static bool scoreTest;

		public bool debugPanels;
	}
}
