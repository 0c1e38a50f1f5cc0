/*
 * Fills the score screen from the current level's last statistics each time it is shown. It picks
 * the sub-panel by career mode: track levels show the coin reward, zone levels show reputation,
 * and other modes show neither. Deactivate hides both sub-panels together with this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using GamePlay;

public class GUIScore : GUIPanel {
  public Text scoreValue;
	public ScoreBar  scoreBar;
  public Text repValue;
	public Text dailyRepValue;
  public Text coinRewardValue;
	public GameObject dailyRep;
	public GameObject levelRep;
	public GUIPanel repPanel;
	public GUIPanel rewardPanel;
	
	public override void Activate(bool instant = false) {
		// The wink panel is activated before this panel and its values.
		SingletonBehaviour<HUDView>.instance.WinkPanel.Activate(instant);
		base.Activate(instant);
		Level level = LevelsManager.instance.currentLevel;
		scoreValue.text = level.levelStatistic.LastScore.ToString();
		repValue.text = level.levelStatistic.LastRep.ToString();
		dailyRepValue.text = level.levelStatistic.LastDailyRep.ToString();

		if (level.careerMode == CareerMode.TRACK) {
			rewardPanel.Activate(instant);
			// The sub-panel not used for this mode is hidden instantly rather than animated.
			repPanel.Deactivate(true);
			// The reward is shown with a dollar prefix, so 250 displays as "$250".
			coinRewardValue.text = "$" + level.lastReward.ToString();
			scoreBar.Setup(level.starsInfo, level.levelStatistic.LastScore, level.allPosibleCoinRewardsForTrack());
		}
		else if (level.careerMode == CareerMode.ZONE) {
			repPanel.Activate(instant);
			// The level reputation row appears only for a positive value, so a last rep of 0 hides
			// it.
			levelRep.SetActive(level.levelStatistic.LastRep > 0);
			rewardPanel.Deactivate(true);
			scoreBar.Setup(level.starsInfo, level.levelStatistic.LastScore);
		}
		else {
			repPanel.Deactivate(true);
			rewardPanel.Deactivate(true);
		}
	}

	public override void Deactivate(bool instant = false) {
		base.Deactivate(instant);
		repPanel.Deactivate(instant);
		rewardPanel.Deactivate(instant);
	}
}
