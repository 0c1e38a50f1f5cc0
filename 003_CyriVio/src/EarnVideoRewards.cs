/*
 * Keeps a pending coin reward in PlayerPrefs. NextCoinsValue picks it once and returns it until
 * EarnCoins pays it to cash, adds it to the lifetime total and clears it.
 */
using UnityEngine;

public class EarnVideoRewards
{
    static int coinsEarned
    {
        get { return PlayerPrefs.GetInt("coinsEarned", 0); }
        set { PlayerPrefs.SetInt("coinsEarned", value); }
    }
    public static int currentCoinsValueToEarn
    {
        get { return PlayerPrefs.GetInt("currentCoinsValueToEarn", 0); }
        private set { PlayerPrefs.SetInt("currentCoinsValueToEarn", value); }
    }

    public static int NextCoinsValue()
    {
        int result = currentCoinsValueToEarn;
        if (result == 0)
        {
            if (coinsEarned == 0)
            {
                result = 1000;
            }
            else if (coinsEarned<2000)
            {
                result = 500;
            }
            else
            {
                // Random.value squared, times 10 and truncated gives 0 to 10, weighted toward low
                // values, so the reward is a multiple of 50 up to 500: 0.8 gives 6.4, then 6, then
                // 300. A roll of 0 stores 0, so the next call rolls again.
                result = (int)(Mathf.Pow(Random.value, 2) * 10) * 50;
            }

            currentCoinsValueToEarn = result;
        }
        return result;
    }

    public static void EarnCoins()
    {
        int value = currentCoinsValueToEarn;
        GamePlay.PlayerResources.cash.ModifyValue(value);
        coinsEarned += value;
        currentCoinsValueToEarn = 0;
    }
}
