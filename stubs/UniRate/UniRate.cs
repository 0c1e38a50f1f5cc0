// Stand-in for the UniRate plug-in (the "rate this game" prompt): counts the logged events in
// PlayerPrefs, as the plug-in does, says when enough were logged to prompt, and counts the prompts
// it "shows"; a shown prompt starts the count again (the player chose "remind me later").
using UnityEngine;

public class UniRate
{
    static UniRate instance;
    public static UniRate Instance { get { return instance ?? (instance = new UniRate()); } }

    public int eventsUntilPrompt = 3;
    public bool networkAvailable = true;
    public int promptsShown;

    public int eventCount
    {
        get { return PlayerPrefs.GetInt("UniRateEventCount", 0); }
        set { PlayerPrefs.SetInt("UniRateEventCount", value); }
    }

    public bool ShouldPromptForRating()
    {
        return eventCount >= eventsUntilPrompt;
    }

    public void LogEvent(bool canPromptForRating)
    {
        eventCount++;
        if (canPromptForRating && ShouldPromptForRating())
            PromptIfNetworkAvailable();
    }

    public void PromptIfNetworkAvailable()
    {
        if (!networkAvailable)
            return;
        promptsShown++;
        eventCount = 0;
        Debug.Log("UniRate: rate prompt shown");
    }
}
