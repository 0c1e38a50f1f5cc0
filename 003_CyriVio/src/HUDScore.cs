using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's score: the banked total, the running segment score with its multiplier, and a "+N"
/// that flashes for each collected track point.
/// </summary>
public class HUDScore : MonoBehaviour
{
	public Text totalScoreText;
	public Text scoreText;
	public Text multiplierText;
	public GUIFastFadeout trackPointScore;
	public float trackPointScoreTime = 1f;

	public string TotalScore { set { totalScoreText.text = value; } }
	public string Score { set { scoreText.text = value; } }
	public string Multiplier { set { multiplierText.text = value; } }

	public int TrackPointScore
	{
		set { trackPointScore.Run(trackPointScoreTime, "+" + value); }
	}
}
