using UnityEngine;

namespace GamePlay {
	/// <summary>
	/// One level of a career mode: its definition (from LevelsManager's table) and its progress, which
	/// is kept in the preferences under preffName.
	/// </summary>
	[System.Serializable]
	public class Level {
		/// <summary>
		/// The level's place, sent to the game server as the level id.
		/// </summary>
		public enum LevelType {
			Fuji,
			Ebisu,
			Tsukuba
		}

		public CareerMode mode = CareerMode.ZONE;
		public LevelType levelType = LevelType.Fuji;
		public string seasonName;
		public int priority;
		public int reputationToUnlock;
		/// <summary>Free rides the level starts with (FreestyleLevel decides its own).</summary>
		public int freeRides;
		public bool earnVideoAvailable;
		public StarsReputationInfo starsInfo = new StarsReputationInfo();
		/// <summary>Coins for a finished track by stars: index 0 is no star, 1 to 3 the stars.</summary>
		public int[] coinRewards = new int[] { 0, 100, 200, 400 };
		/// <summary>Colon-separated checkpoint times, e.g. "30:60"; null gives 30, 60, 90, ...</summary>
		public string CheckPointTimes;
		public float TimeHandicap;
		public float LevelHandicap;
		public float LevelPointScale = 1;
		public float perfectTime = 60;

		[System.NonSerialized]
		public int lastReward;
		[System.NonSerialized]
		public GUILevelIcon activeLevelIcon;
		[System.NonSerialized]
		LevelStatistic _levelStatistic;

		public virtual CareerMode careerMode { get { return mode; } }

		public virtual string namingPrefix { get { return careerMode.ToString().ToLowerInvariant() + "_"; } }

		public string preffName { get { return namingPrefix + seasonName + "_" + priority; } }

		public bool isTutorial {
			get { return careerMode == CareerMode.ZONETUTORIAL || careerMode == CareerMode.TRACKTUTORIAL || careerMode == CareerMode.TOURNAMENTTUTORIAL; }
		}

		public virtual int freeRidesAmountAtStart { get { return freeRides; } }

		/// <summary>
		/// Kept in the preferences; a finished race takes one, never below zero.
		/// </summary>
		public int freeRidesAmount {
			get { return PlayerPrefs.GetInt(preffName + "_rides", freeRidesAmountAtStart); }
			set { PlayerPrefs.SetInt(preffName + "_rides", Mathf.Max(0, value)); }
		}

		public bool unlockedByFreeRides { get { return freeRidesAmount > 0; } }

		public virtual bool unlockedByRep { get { return PlayerResources.Reputation.overallValue >= reputationToUnlock; } }

		public virtual bool unlocked { get { return isTutorial || unlockedByRep || unlockedByFreeRides; } }

		public virtual bool showUnlockOneRideForWatchVideo { get { return !unlocked && earnVideoAvailable; } }

		public LevelStatistic levelStatistic {
			get { return _levelStatistic = _levelStatistic ?? LevelStatistic.Load(preffName); }
		}

		/// <summary>
		/// Reputation of the best score's stars.
		/// </summary>
		public int repputationCollected { get { return starsInfo.ReputationCollected(levelStatistic.BestScore); } }

		public RewardInfo[] allPosibleCoinRewardsForTrack() {
			RewardInfo[] rewards = new RewardInfo[coinRewards.Length];
			for (int i = 0; i < rewards.Length; i++)
				rewards[i] = new RewardInfo(coinRewards[i], i);
			return rewards;
		}

		public RewardInfo actualRewardValueByStarForTrack(int stars) {
			return allPosibleCoinRewardsForTrack()[Mathf.Clamp(stars, 0, coinRewards.Length - 1)];
		}

		/// <summary>
		/// One more free ride (e.g. for a watched video).
		/// </summary>
		public void EarnOnePack() {
			freeRidesAmount++;
		}

		/// <summary>
		/// Writes the statistic; the race's high-score mark ends here.
		/// </summary>
		public void Save() {
			levelStatistic.Save(preffName);
			levelStatistic.isHighScore = false;
		}
	}
}
