/*
 * Decides after each race whether to log a rating event and whether to show the rate prompt, using
 * stars earned outside freestyle mode. LogEvent stores the star count that ShouldShowRateMe reads,
 * so it must run first.
 */
using UnityEngine;

class UnirateManager : SingletonBehaviour<UnirateManager>
{
    [SerializeField] int starsRequiredToLogEvent;
    [SerializeField] int starsRequiredToTryToShowPopup;

    private int starsCollectedLastTime;

    public void TryToShowRatePopupAfterFinishRace()
    {
        if (ShouldShowRateMe())
        {
            UniRate.Instance.PromptIfNetworkAvailable();
        }
    }

    public bool ShouldShowRateMe()
    {
        var shouldShowRateMe = UniRate.Instance.ShouldPromptForRating();
        if (GamePlay.CareerModeManager.careerMode != GamePlay.CareerMode.FREESTYLE)
        {
            // The comparison is strict. With a threshold of 2, only 3 or more stars keep the
            // prompt allowed.
            shouldShowRateMe &= starsCollectedLastTime > starsRequiredToTryToShowPopup;
        }
        return shouldShowRateMe;
    }
    public void LogEvent()
    {
        if (GamePlay.CareerModeManager.careerMode == GamePlay.CareerMode.FREESTYLE)
        {
            UniRate.Instance.LogEvent(false);
            starsCollectedLastTime = 0;
        }
        else
        {
            GamePlay.Level currentLevel = GamePlay.LevelsManager.instance.currentLevel;
            // The star count is derived from the level's last recorded score.
            starsCollectedLastTime = currentLevel.starsInfo.StarsCollected(currentLevel.levelStatistic.LastScore);
            // A threshold of zero or less turns off the star check, so every non-freestyle finish
            // logs an event.
            if (starsRequiredToLogEvent > 0)
            {
                if (starsCollectedLastTime > starsRequiredToLogEvent)
                {
                    UniRate.Instance.LogEvent(false);
                }
            }
            else
            {
                UniRate.Instance.LogEvent(false);
            }
        }
    }
}
