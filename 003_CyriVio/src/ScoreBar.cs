/*
 * Shows a score as a progress bar with three star markers. Setup derives a full-bar score, sets
 * the target fraction and resets the shown value to zero. Update then eases the bar toward the
 * target using unscaled time, so it keeps animating while time is paused.
 */
using UnityEngine;

public class ScoreBar : GUIPanel
{
	public ProgressBar mainBar;
	
	float targetValue;
	float value;

	public ProgressedStar star1;
	ProgressedStar star2;
	ProgressedStar star3;
	
	public void Setup (GamePlay.StarsReputationInfo info, int score, GamePlay.RewardInfo[] rewards = null )
	{
		// The first call clones star1 twice and places the copies under the same parent at the
		// same anchored position with unit scale. Later calls reuse the copies.
		if (star2 == null)
		{
			star2 = Instantiate(star1);star3 = Instantiate(star1);
			star2.recTransform.SetParent(star1.recTransform.parent);
			star3.recTransform.SetParent(star1.recTransform.parent);
			star3.recTransform.anchoredPosition = star2.recTransform.anchoredPosition = star1.recTransform.anchoredPosition;
			star1.recTransform.localScale = star3.recTransform.localScale = star2.recTransform.localScale = Vector3.one;
		}

		// For example, thresholds {100,200,300} give 300+100/2=350, so a score of 175 fills the
		// bar to 0.5. The halving uses integer division.
		int maxScore = info.stars[2]+info.stars[0]/2;

		targetValue = (float)score/maxScore;
		this.value = 0;
		Update();

		if (mainBar.gameObject.activeInHierarchy)
			mainBar.Refresh();
		
		if (rewards == null)
		{
			star1.Setup(info,maxScore,1,0);
			star2.Setup(info,maxScore,2,0);
			star3.Setup(info,maxScore,3,0);
		}else
		{
			// Rewards are read at indices 1 to 3, so the array needs at least four entries.
			star1.Setup(info,maxScore,1,rewards[1].coinReward); 
			star2.Setup(info,maxScore,2,rewards[2].coinReward);
			star3.Setup(info,maxScore,3,rewards[3].coinReward);
		}
	}
		
	public void Update()
	{
		// Lerp closes most of the gap quickly. MoveTowards adds a minimum step of dt/10, so the
		// value reaches the target exactly instead of only approaching it.
		value = Mathf.Lerp(value,targetValue,Time.unscaledDeltaTime*5f);
		value = Mathf.MoveTowards(value,targetValue,Time.unscaledDeltaTime/10f);
		mainBar.value = this.value;	
	}


	public override void Activate(bool instant = false)
	{
		base.Activate(instant);
		OnEnable();
	}
	public override void Deactivate(bool instant = false)
	{
		base.Deactivate(instant);
	}
}
