using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Closes a season in the levels list with the reputation collected in it out of its maximum.
/// </summary>
public class GUISeasonListEnd : MonoBehaviour
{
	public Text reputationText;

	RectTransform _recTransform;
	public RectTransform recTransform { get { return _recTransform = _recTransform ?? GetComponent<RectTransform>(); } }

	public void Setup(Season season)
	{
		reputationText.text = GamePlay.PlayerResources.Reputation.FromSeason(season) + "/" + GamePlay.PlayerResources.Reputation.FromSeasonMax(season, true);
	}
}
