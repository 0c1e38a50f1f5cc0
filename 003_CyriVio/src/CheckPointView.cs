using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mark of the next checkpoint, with the score to beat there and the player's segment score
/// against it.
/// </summary>
public class CheckPointView : SingletonBehaviour<CheckPointView>
{
	public Text oponentScoreText;
	public Text myRelativeScoreText;

	int _oponentScore, _myRelativeScore;

	public void SetPosition(Vector3 position)
	{
		transform.position = position;
	}

	public int OponentScore
	{
		get { return _oponentScore; }
		set { _oponentScore = value; if (oponentScoreText != null) oponentScoreText.text = value.ToString(); }
	}

	public int MyRelativeScore
	{
		get { return _myRelativeScore; }
		set { _myRelativeScore = value; if (myRelativeScoreText != null) myRelativeScoreText.text = (value > 0 ? "+" : "") + value; }
	}
}
