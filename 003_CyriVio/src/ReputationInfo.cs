/*
 * Binds optional labels to the reputation parts. OnEnable subscribes each assigned label to its
 * part's event and draws it once; OnDisable removes the same handlers. The daily part can feed
 * both a text label and a digit panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReputationInfo : MonoBehaviour
{
    public Text repFromLevelsText;
    public Text repFromItems;
    public Text repFromDailyRepText;
    public Text overlayRepText;

    public NumberDigitPanel dailyRepDigitPanel;



    void OnEnable()
    {
        if(repFromDailyRepText != null || dailyRepDigitPanel != null)
        {
            GamePlay.PlayerResources.Reputation.DailyReputation.OnChange += OnDailyReputationChanged;
            // Drawing at once shows the current value, and reading it runs Reputation.Init if it
            // has not run yet.
            OnDailyReputationChanged();
        }
        if (repFromItems != null)
        {
            GamePlay.PlayerResources.Reputation.FromItems.OnChange += OnRepFromItemsChanged;
            OnRepFromItemsChanged();
        }
        if (repFromLevelsText != null)
        {
            GamePlay.PlayerResources.Reputation.FromLevels.OnChange += OnRepFromLevelsChanged;
            OnRepFromLevelsChanged();
        }
        if (overlayRepText != null)
        {
            GamePlay.PlayerResources.Reputation.OnChangeOverall += OnRepOverlayChanged;
            OnRepOverlayChanged();
        }

    }




    void OnDisable()
    {
        // The same null checks as in OnEnable, so each handler added there is removed here.
        if (repFromDailyRepText != null || dailyRepDigitPanel != null)
        {
            GamePlay.PlayerResources.Reputation.DailyReputation.OnChange -= OnDailyReputationChanged;
        }
        if (repFromItems != null)
        {
            GamePlay.PlayerResources.Reputation.FromItems.OnChange -= OnRepFromItemsChanged;
        }
        if (repFromLevelsText != null)
        {
            GamePlay.PlayerResources.Reputation.FromLevels.OnChange -= OnRepFromLevelsChanged;
        }
        if (overlayRepText != null)
        {
            GamePlay.PlayerResources.Reputation.OnChangeOverall -= OnRepOverlayChanged;
        }
    }


    void OnDailyReputationChanged()
    {
        if(repFromDailyRepText != null)
        {
            repFromDailyRepText.text = GamePlay.PlayerResources.Reputation.DailyReputation.value.ToString();
        }
        if(dailyRepDigitPanel != null)
        {
            // The panel gets thousandths of a point and the whole points separately: 12.3456 gives
            // 12345 % 1000 = 345, and floorValue gives 12.
            dailyRepDigitPanel.value = (int)(GamePlay.PlayerResources.Reputation.DailyReputation.floatValue * 1000) % 1000;
            dailyRepDigitPanel.floorValue = GamePlay.PlayerResources.Reputation.DailyReputation.floorValue;
        }
    }

    void OnRepFromItemsChanged()
    {
        if(repFromItems != null)
        {
            repFromItems.text = GamePlay.PlayerResources.Reputation.FromItems.value.ToString();
        }
    }

    void OnRepOverlayChanged()
    {
        if (overlayRepText != null)
        {
            overlayRepText.text = GamePlay.PlayerResources.Reputation.overallValue.ToString();
        }
    }

    void OnRepFromLevelsChanged()
    {
        if (repFromLevelsText != null)
        {
            repFromLevelsText.text = GamePlay.PlayerResources.Reputation.FromLevels.value.ToString();
        }
    }
}
