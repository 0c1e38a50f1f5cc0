using System.Collections.Generic;
using UnityEngine;

namespace GamePlay {
	/// <summary>
	/// All levels of the game, from the table in Load (the level definitions that ship with the game),
	/// and the level being played. It lives for the whole run, across scenes.
	/// </summary>
	public class LevelsManager {
		static LevelsManager _instance;
		public static LevelsManager instance { get { return _instance = _instance ?? new LevelsManager(); } }

		public SeasonsManager<ZonesSeason> zoneSeasonManager = new SeasonsManager<ZonesSeason>();
		public SeasonsManager<TracksSeason> trackSeasonManager = new SeasonsManager<TracksSeason>();
		public Season frystyleModeManager = new Season();
		public Level zoneTutorialLevel;

		bool loaded;
		Level _currentLevel;

		/// <summary>
		/// Setting it also remembers it as the last level of its mode's list.
		/// </summary>
		public Level currentLevel {
			get { return _currentLevel; }
			set {
				_currentLevel = value;
				if (value != null)
					PlayerPrefs.SetString("last_level_" + ListMode(value.careerMode), value.preffName);
			}
		}

		/// <summary>
		/// Builds the level table once; progress is read from the preferences by each level. Later
		/// calls keep the levels, with their unsaved results, as they are.
		/// </summary>
		public void Load() {
			if (loaded)
				return;
			loaded = true;
			zoneTutorialLevel = new Level { mode = CareerMode.ZONETUTORIAL, seasonName = "Tutorial", priority = 1 };
			zoneSeasonManager.seasons.Add(Fill(new ZonesSeason(), "Spring", true, CareerMode.ZONE, Level.LevelType.Fuji, 0, 20, 50));
			zoneSeasonManager.seasons.Add(Fill(new ZonesSeason(), "Summer", true, CareerMode.ZONE, Level.LevelType.Ebisu, 100, 150, 200));
			zoneSeasonManager.seasons.Add(Fill(new ZonesSeason(), "Winter", false, CareerMode.ZONE, Level.LevelType.Tsukuba, 400));
			trackSeasonManager.seasons.Add(Fill(new TracksSeason(), "Fuji", true, CareerMode.TRACK, Level.LevelType.Fuji, 0, 30, 80));
			trackSeasonManager.seasons.Add(Fill(new TracksSeason(), "Tsukuba", true, CareerMode.TRACK, Level.LevelType.Tsukuba, 120, 180));
			frystyleModeManager.seasonName = "Freestyle";
			frystyleModeManager.pureLevels.Add(new FreestyleLevel { seasonName = "Freestyle", priority = 1, freeStyleLevelName = "Drift Zone" });
			frystyleModeManager.pureLevels.Add(new FreestyleLevel { seasonName = "Freestyle", priority = 2, freeStyleLevelName = "Harbor", freeStyleEarnVideoAvailable = true, levelType = Level.LevelType.Ebisu });
			frystyleModeManager.pureLevels.Add(new FreestyleLevel { seasonName = "Freestyle", priority = 3, freeStyleLevelName = "Mountain Pass", levelType = Level.LevelType.Tsukuba });
			// A locked zone level that a video can open for one ride.
			zoneSeasonManager.seasons[1].pureLevels[2].earnVideoAvailable = true;
		}

		/// <summary>
		/// One level per reputation threshold; the n-th level's reputation and coins are n times the
		/// first's. A lap of the track gives at most 500 (20 points of 25), so the stars stay below that:
		/// the first is one plain drift, the third close to a perfect lap.
		/// </summary>
		static T Fill<T>(T season, string name, bool enabled, CareerMode mode, Level.LevelType type, params int[] reputationsToUnlock) where T : Season {
			season.seasonName = name;
			season.enabled = enabled;
			for (int i = 0; i < reputationsToUnlock.Length; i++) {
				int n = i + 1;
				Level level = new Level { mode = mode, levelType = type, seasonName = name, priority = n, reputationToUnlock = reputationsToUnlock[i], perfectTime = 50 + 10 * n, LevelHandicap = 0.1f * i };
				level.starsInfo.stars = new int[] { 5 * n, 100 * n, 400 + 20 * n };
				level.starsInfo.reputations = new int[] { 10 * n, 20 * n, 50 * n };
				level.coinRewards = new int[] { 0, 100 * n, 200 * n, 400 * n };
				season.pureLevels.Add(level);
			}
			return season;
		}

		/// <summary>
		/// A tutorial mode is listed with its main mode.
		/// </summary>
		static CareerMode ListMode(CareerMode mode) {
			switch (mode) {
				case CareerMode.ZONETUTORIAL: return CareerMode.ZONE;
				case CareerMode.TRACKTUTORIAL: return CareerMode.TRACK;
				case CareerMode.TOURNAMENTTUTORIAL: return CareerMode.TOURNAMENT;
				default: return mode;
			}
		}

		/// <summary>
		/// The levels of a mode's list, in order (tournaments are run on the track levels).
		/// </summary>
		List<Level> LevelsByMode(CareerMode mode) {
			Load();
			List<Level> levels = new List<Level>();
			switch (ListMode(mode)) {
				case CareerMode.FREESTYLE: levels.AddRange(frystyleModeManager.pureLevels); break;
				case CareerMode.ZONE:
					levels.Add(zoneTutorialLevel);
					foreach (Season season in zoneSeasonManager.GetPureSeasons()) levels.AddRange(season.pureLevels);
					break;
				case CareerMode.TRACK: case CareerMode.TOURNAMENT:
					foreach (Season season in trackSeasonManager.GetPureSeasons()) levels.AddRange(season.pureLevels);
					break;
			}
			return levels;
		}

		/// <summary>
		/// The level last chosen in this mode's list, else the furthest unlocked one, else the first.
		/// </summary>
		public Level GetLastLevelByMode(CareerMode mode) {
			List<Level> levels = LevelsByMode(mode);
			string last = PlayerPrefs.GetString("last_level_" + ListMode(mode), "");
			Level level = levels.Find(l => l.preffName == last) ?? levels.FindLast(l => l.unlocked);
			return level ?? (levels.Count > 0 ? levels[0] : null);
		}

		/// <summary>
		/// For a race started without the menu: the current level becomes the last one of the current
		/// career mode.
		/// </summary>
		public void ResetLevel() {
			Load();
			currentLevel = GetLastLevelByMode(CareerModeManager.careerMode) ?? zoneTutorialLevel;
		}

		/// <summary>
		/// Reads which levels were locked when last looked at; those unlocked since then get their icon
		/// refreshed with its animation. Then the levels locked now are stored.
		/// </summary>
		public void LoadPreviousLockedLevelsNumbers() {
			Load();
			HashSet<string> before = new HashSet<string>(PlayerPrefs.GetString("locked_levels", "").Split(';'));
			List<string> now = new List<string>();
			foreach (CareerMode mode in new CareerMode[] { CareerMode.ZONE, CareerMode.TRACK, CareerMode.FREESTYLE })
				foreach (Level level in LevelsByMode(mode)) {
					if (!level.unlocked)
						now.Add(level.preffName);
					else if (before.Contains(level.preffName) && level.activeLevelIcon != null)
						level.activeLevelIcon.OnAvilableStateChanged(false);
				}
			PlayerPrefs.SetString("locked_levels", string.Join(";", now.ToArray()));
		}
	}
}
