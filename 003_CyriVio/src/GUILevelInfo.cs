/*
 * Fills the level details panel: Setup picks one of four sub-panels (freestyle, tutorial,
 * unlocked, locked) and fills its texts and score bar from the level. The level is kept so each
 * Activate redraws it with current statistics.
 */
using UnityEngine.UI;
using UnityEngine;
using AIUnityTools;

public class GUILevelInfo : GUIPanel
{

    [Header("Description")]
    public Text levelName;
    public Text frystyleLevelName;

    [Header("Stats")]
    public Text scoreText;
    public Text repText;

    public ScoreBar scoreBar;

    public GUIPanel OnLockedPanel;
    public GUIPanel OnUnlockedPanel;
    public GUIPanel OnTutorialPanel;
    public GUIPanel OnFreeStylePanel;

    public GameObject ernedRepInformation;

    public GamePlay.Level level;

    [Header("Requirements")]
    public Text repToUnlockValue;

    public GUIPanelSmallLeaderboards smallLeaderboards;

    /// <summary>
    /// Freestyle is checked before tutorial, so a freestyle level never shows the tutorial panel. A
    /// FREESTYLE level must be a FreestyleLevel; otherwise the as-cast yields null and reading its
    /// name throws.
    /// </summary>
    public void Setup(GamePlay.Level level)
    {
        this.level = level;

        smallLeaderboards.Deactivate(true);

        if (level.careerMode == GamePlay.CareerMode.FREESTYLE)
        {
            OnFreeStylePanel.Activate();
            OnTutorialPanel.Deactivate();
            OnUnlockedPanel.Deactivate();
            OnLockedPanel.Deactivate();
            frystyleLevelName.text = (level as GamePlay.FreestyleLevel).freeStyleLevelName;
        }
        else
        {
            if (level.isTutorial)
            {
                OnFreeStylePanel.Deactivate();
                OnTutorialPanel.Activate();
                OnUnlockedPanel.Deactivate();
                OnLockedPanel.Deactivate();
            }
            else
            {

                OnFreeStylePanel.Deactivate();
                OnUnlockedPanel.SetActive(level.unlocked, false);
                OnLockedPanel.SetActive(!level.unlocked, false);
                OnTutorialPanel.Deactivate();

                if (level.unlocked == true)
                {
                    // Joins season and priority with a dash, e.g. season "Dunes" with priority 3
                    // gives "Dunes – 3".
                    levelName.text = level.seasonName + " – " + level.priority;
                    scoreText.text = level.levelStatistic.BestScore.ToString();

                    // Only zone levels show earned reputation, prefixed with a plus, e.g. 40
                    // becomes "+40".
                    if (level.careerMode == GamePlay.CareerMode.ZONE)
                    {
                        ernedRepInformation.SetActive(true);
                        repText.text = "+" + level.repputationCollected.ToString();
                    }
                    else
                    {
                        ernedRepInformation.SetActive(false);
                    }

                    // Track levels also pass their possible coin rewards to the score bar; other
                    // modes pass null.
                    if (level.careerMode == GamePlay.CareerMode.TRACK)
                    {
                        scoreBar.Setup(level.starsInfo, level.levelStatistic.BestScore, level.allPosibleCoinRewardsForTrack());
                    }
                    else
                    {
                        scoreBar.Setup(level.starsInfo, level.levelStatistic.BestScore, null);
                    }
                }
                else
                {
                    repToUnlockValue.text = level.reputationToUnlock.ToString();
                }
            }
        }
      }

    
    public override void Activate(bool instant = false)
    {
        base.Activate(instant);

        if (level != null)
            Setup(level);
    }

    /// <summary>
    /// Hides only the locked and unlocked sub-panels; the tutorial and freestyle ones keep their
    /// state until the next Setup.
    /// </summary>
    public override void Deactivate(bool instant = false)
    {
        base.Deactivate(instant);

        OnLockedPanel.Deactivate(instant);
        OnUnlockedPanel.Deactivate(instant);
    }


}
