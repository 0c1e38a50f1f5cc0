using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Results of one level, kept in the preferences under the level's name so that progress survives a
/// restart. isHighScore only marks the race being saved and is not kept.
/// </summary>
[System.Serializable]
public class LevelStatistic
{
	public int LastScore;
	public int LastRep;
	public int LastDailyRep;
	public int BestScore;
	public float[] BestCheckPointsTimes = new float[0];
	public int[] BestCheckPointsScores = new int[0];
	/// <summary>Index: stars of the rewarded run (0 to 3).</summary>
	public int[] NumberOfRewardsByStar = new int[4];
	/// <summary>Index: stars achieved in a run (0 to 3).</summary>
	public int[] NumberOfStarsAchieved = new int[4];
	[System.NonSerialized]
	public bool isHighScore;

	public static LevelStatistic Load(string preffName)
	{
		string json = PlayerPrefs.GetString(preffName + "_stat", "");
		LevelStatistic statistic = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<LevelStatistic>(json);
		statistic = statistic ?? new LevelStatistic();
		if (statistic.BestCheckPointsScores == null) statistic.BestCheckPointsScores = new int[0];
		if (statistic.BestCheckPointsTimes == null) statistic.BestCheckPointsTimes = new float[0];
		return statistic;
	}

	public void Save(string preffName)
	{
		PlayerPrefs.SetString(preffName + "_stat", JsonConvert.SerializeObject(this));
		PlayerPrefs.Save();
	}
}
