using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The summary's time shift offer: a video (earnPanel) fills the time shift; after it the offer's
/// own objects are hidden. Exit leaves the race.
/// </summary>
public class GUISummaryTimeShift : GUIPanel
{
	public GUIEarnVideoPanel earnPanel;
	public Button exitButton;
	public GameObject[] hideOnSuccess = new GameObject[0];

	/// <summary>
	/// The offer looks for an advert as it opens.
	/// </summary>
	public override void Activate(bool instant = false)
	{
		base.Activate(instant);
		earnPanel.Activate(instant);
	}

	public void HideObjectsOnSucces()
	{
		foreach (GameObject item in hideOnSuccess)
			if (item != null)
				item.SetActive(false);
	}
}
