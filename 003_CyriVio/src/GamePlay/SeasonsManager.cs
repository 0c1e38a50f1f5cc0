using System.Collections.Generic;

namespace GamePlay {
	/// <summary>
	/// The seasons of one career mode, in order.
	/// </summary>
	public class SeasonsManager<T> where T : Season {
		public List<T> seasons = new List<T>();

		public List<Season> GetPureSeasons(bool onlyEnabled = true) {
			return seasons.FindAll(s => !onlyEnabled || s.enabled).ConvertAll<Season>(s => s);
		}
	}
}
