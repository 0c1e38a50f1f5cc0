using GamePlay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race's ranking: the player against the rival (personal best, ghost or online rival), with
/// the stars the player's score has reached.
/// </summary>
public class HUDRanks : GUIPanel
{
	public Text playerName;
	public Text playerScore;
	public Text rivalName;
	public Text rivalScore;
	public Text position;
	public Text starsText;
	public GameObject rivalRow;

	StarsReputationInfo ranks;
	bool withRival;

	public int PlayerScore { get; private set; }
	public int RivalScore { get; private set; }

	public bool ghostRides { get; private set; }

	/// <summary>
	/// Shows the ranking from zero; ghost tells that the rival is a ghost riding the track.
	/// </summary>
	public void InitTopList(bool ghost)
	{
		Activate(true);
		ghostRides = ghost;
		withRival = true;
		rivalRow.SetActive(true);
		PlayerScore = RivalScore = 0;
	}

	public void SetRanks(StarsReputationInfo starsInfo)
	{
		ranks = starsInfo;
	}

	public void SetNames(string player, string rival)
	{
		playerName.text = player;
		rivalName.text = rival;
	}

	/// <summary>
	/// Only the player's score (zone mode: the rival's checkpoint score is on the checkpoint).
	/// </summary>
	public void UpdateRank(int score)
	{
		withRival = false;
		rivalRow.SetActive(false);
		Show(score);
	}

	public void UpdateRank(int score, int rival)
	{
		RivalScore = rival;
		rivalScore.text = rival.ToString();
		Show(score);
	}

	void Show(int score)
	{
		PlayerScore = score;
		playerScore.text = score.ToString();
		position.text = !withRival || score >= RivalScore ? "1" : "2";
		starsText.text = ranks != null ? ranks.StarsCollected(score).ToString() : "0";
	}

	public void Hide()
	{
		Deactivate(true);
	}
}
