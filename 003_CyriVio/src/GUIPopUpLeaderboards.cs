/*
 * Shows global or local leaderboard entries in a pop-up: each mode toggle asks LeaderboardManager
 * for its board, and the result is mirrored into a pool of row objects resized to match. Each
 * Activate resets the mode to GLOBAL.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using AIUnityTools;


public class GUIPopUpLeaderboards: GUIPanelSingleton<GUIPopUpLeaderboards>
{
    /// <summary>
    /// Values are distinct bits, 1 and 2, used as toggle indexes for the "lb" group.
    /// </summary>
    private enum LeaderboardMode 
    {
        GLOBAL = 1 << 0,
        LOCAL = 1 << 1
    }
    public Button buttonBack;
    public bool isActive;
    private LeaderboardManager LBManager;
    public GameObject itemsHolder;
    public GameObject leaderboardItemPrefab;
    public ScrollRect scroll;

    [AutoGToogleIndexerAttribute("lb", (int)LeaderboardMode.GLOBAL)]
    public GToggle globalToggle;

    [AutoGToogleIndexerAttribute("lb", (int)LeaderboardMode.LOCAL)]
    public GToggle localToggle;

    [System.NonSerialized]
    [AutoGToogleGroupSetup("lb")]
    public AutoGToggleGroup modeGToogleGroup = new AutoGToggleGroup();
    private LeaderboardData currentLeaderboard;

    private List<GUILeaderboardItemBehaviour> userItems = new List<GUILeaderboardItemBehaviour>();

    private LeaderboardMode currentMode;

    /// <summary>
    /// Region passed to the local board request; nothing here changes it.
    /// </summary>
    string locale = "USA";
    public override void Start()
    {
        base.Start();
        LBManager = SingletonBehaviour<LeaderboardManager>.instance;

        AutoGToogleGroupSetup.Setup(this);

        modeGToogleGroup.onSelect = (int enumValue) =>
        {
            currentMode = (LeaderboardMode)enumValue;
        };
        globalToggle.OnSelected = () =>
        {
            LBManager.FetchGlobalLeaderboard(0, 10, OnLeaderboardFetched);
        };

        localToggle.OnSelected = () =>
        {
            LBManager.FetchLocalLeaderboard(0, 10, locale, OnLeaderboardFetched);
        };
        // A pop-up hidden at load starts when first opened, after Activate selected its board.
        modeGToogleGroup.Select((int)currentMode);
    }

    public override void Activate(bool instant = false)
    {
        base.Activate(instant);
        currentMode = LeaderboardMode.GLOBAL;
        modeGToogleGroup.Select((int)currentMode);
    }

    private void openLeaderboards()
    {
        if (isActive)
        {
            Deactivate();
        }
        else
        {
            Activate();
        }
        isActive = !isActive;
    }
    void OnLeaderboardFetched(LeaderboardData leaderboard)
    {
        // A null result is ignored, leaving the current list on screen.
        if(leaderboard != null)
        {
            currentLeaderboard = leaderboard;
            UpdateLeaderbordList();
        }
    }
    /// <summary>
    /// Creates rows until the pool matches the entry count, destroys surplus rows from the end,
    /// then fills each with a 1-based rank: 7 entries over a 10-row pool destroys 3 rows, and entry
    /// 0 shows rank 1. The list is then scrolled back to the top.
    /// </summary>
    void UpdateLeaderbordList()
    {
        while (currentLeaderboard.Count > userItems.Count)
        {
            GameObject itm = Instantiate(leaderboardItemPrefab);
            itm.transform.SetParent(itemsHolder.transform);
            // SetParent keeps world scale by default, so local scale is reset to match the holder.
            itm.transform.localScale = Vector3.one;

            userItems.Add(itm.GetComponent<GUILeaderboardItemBehaviour>());
        }
        while (currentLeaderboard.Count < userItems.Count)
        {
            Destroy(userItems[userItems.Count - 1].gameObject);
            userItems.RemoveAt(userItems.Count - 1);
        }
        for (int i = 0; i < currentLeaderboard.Count; ++i)
        {
            userItems[i].Init(currentLeaderboard[i], i+1);
        }

        scroll.verticalNormalizedPosition = 1f;
    }
}
