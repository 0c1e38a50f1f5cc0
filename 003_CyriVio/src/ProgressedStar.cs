/*
 * A star marker on a score bar. Setup places it at its score threshold divided by the maximum
 * score and shows the threshold. It then shows either the star's reputation bonus or, when reward
 * is nonzero, a coin reward.
 */
using UnityEngine.UI;
using UnityEngine;

using GamePlay;

public class ProgressedStar : ProgressedIconOnProgressBar {

    public int starNumber = 1;
    public Text scoreText;
    public Text repText;
    public Text coinText;
    public GameObject repLayout;
    public GameObject coinLayout;

    public void Setup(StarsReputationInfo info, int maxValue, int starNumber, int reward = 0)
    {
        this.starNumber = starNumber;
        // starNumber is 1-based; a threshold of 3000 with a maximum of 6000 places the star at
        // 0.5.
        this.uniformedPosition = (float)info.stars[starNumber - 1] / maxValue;
        scoreText.text = info.stars[starNumber - 1].ToString();
        if(reward == 0)
        {
            repText.text = "+" + info.reputations[starNumber - 1].ToString();
            repLayout.SetActive(true);
            coinLayout.SetActive(false);
        } else
        {
            coinText.text = reward.ToString();
            repLayout.SetActive(false);
            coinLayout.SetActive(true);
        }
        Refresh();
    }
}
