/*
 * Runs a social panel with three tabbed views: friends who play the game, Facebook friends to
 * invite, and received gifts to collect. When Facebook is connected, Activate resets each view's
 * page and starts two asynchronous fetches. Friends go through GetFriendsDelegate,
 * PHPBinding.FetchFriendsData and OnFriendsFetched; invitable friends go through
 * GetInvitableFriendsDelegate. Gifts are read directly from FacebookSocialUtil.requestsToAccept.
 * Each view keeps a zero-based page index, fills one page from a pool of row behaviours, and shows
 * its Next and Prev buttons using one shared last-page formula. Gift and invite callbacks record
 * send dates and refresh row markers, and OnGiftCollected grants the rewards.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using GamePlay;
using CyriVio.MultiplatformSDK;
using static CyriVio.MultiplatformSDK.FacebookPlatform;



public class GUIFriends : GUIPanelSingleton<GUIFriends>
{
    /// <summary>
    /// The order must match the AutoGToogleIndexer indices 0, 1 and 2 on the toggles below, because
    /// onSelect casts the selected index straight to View.
    /// </summary>
    enum View
    {
        Friends,
        Invitations,
        Gifts,
    }

    #region Definitions

    [AutoGToogleIndexer("fr", 0)]
    [SerializeField]
    GToggle friendsToggle;
    [AutoGToogleIndexer("fr", 1)]
    [SerializeField]
    GToggle invitationsToggle;
    [AutoGToogleIndexer("fr", 2)]
    [SerializeField]
    GToggle giftsToggle;
    /// <summary>
    /// Set by Activate and by the tab group's onSelect. ShowProperPanel reads it to pick the single
    /// active panel.
    /// </summary>
    View currentView;

    [SerializeField]
    GameObject m_friendsListHolder;
    [SerializeField]
    GameObject m_friendItemPrefab;

    [SerializeField]
    GameObject m_invitableFriendsHolder;
    [SerializeField]
    GameObject m_invitableFriendItemPrefab;

    [SerializeField]
    GameObject m_giftsHolder;
    [SerializeField]
    GameObject m_giftsItemPrefab;

    [SerializeField]
    GameObject m_loggedInHolder;
    [SerializeField]
    GameObject m_notLoggedInHolder;

    [Header("Invitations")]
    [SerializeField]
    GUIPanel invitationsPanel;
    [SerializeField]
    Button m_invitableNext;
    [SerializeField]
    Button m_invitablePrev;
    /// <summary>
    /// Zero-based, like the other two page indices. Activate resets it to 0 each time the panel
    /// opens while connected.
    /// </summary>
    int m_currentInvitePage = 0;

    [SerializeField]
    Button m_inviteButton;

    [SerializeField]
    [Header("Friends")]
    GUIPanel friendsPanel;

    [SerializeField]
    Button m_friendsNext;
    [SerializeField]
    Button m_friendsPrev;
    int m_currentFriendsPage = 0;

    [SerializeField]
    Button m_sendGiftButton;

    [Header("Gifts")]
    [SerializeField]
    GUIPanel giftsPanel;

    [SerializeField]
    Button m_giftNext;
    [SerializeField]
    Button m_giftPrev;
    int m_currentGiftsPage = 0;

    [SerializeField]
    Button m_acceptGiftsButton;

    [SerializeField]
    GameObject m_giftToCollectIndicator;
    [SerializeField]
    Text m_giftsToCollect;

    /// <summary>
    /// m_friendsData holds the server's parsed rows that fill the friends view. m_friendsInGame is
    /// the Facebook list whose ids are sent to the server. Both stay null until their callbacks
    /// arrive, so the button methods check for null.
    /// </summary>
    PHPBinding m_php;
    List<BoardUser> m_friendsData;
    FriendsData m_friendsInGame;
    FriendsData m_invitableFriends;
    
    [System.NonSerialized]
    [AutoGToogleGroupSetup("fr")]
    [SerializeField]
    AutoGToggleGroup modeGToogleGroup = new AutoGToggleGroup();

    /// <summary>
    /// m_maxInviteFriends and m_maxFriends are passed as the count to the two fetch calls in
    /// Activate. The per-page values set how many rows each view shows at once.
    /// </summary>
    [SerializeField]
    int m_maxInvitesPerPage = 4;

    [SerializeField]
    int m_maxInviteFriends = 8;

    [SerializeField]
    int m_maxFriendsPerPage = 4;
    
    [SerializeField]
    int m_maxFriends = 8;

    [SerializeField]
    int m_maxGiftsPerPage = 4;

    List<GUIFriendItemBehaviour> m_friendItems = new List<GUIFriendItemBehaviour>();
    List<GUIInvitableFriendItemBehaviour> m_invitableFriendItems = new List<GUIInvitableFriendItemBehaviour>();
    List<GUIGiftItemBehaviour> m_giftItems = new List<GUIGiftItemBehaviour>();

    /// <summary>
    /// These are the gift reward amounts. OnGiftCollected grants them, and UpdateGiftsList passes
    /// them to each gift row for its button labels.
    /// </summary>
    [Header("Nagrody w prezentach")]
    public int m_cash = 50;
    public int m_reputation = 10;
    public float m_timeshift = 2f;

    #endregion
    
    public override void Awake()
    {
        base.Awake();
        m_php = SingletonBehaviour<PHPBinding>.instance;
        m_invitableNext.onClick.AddListener(InvitableNext);
        m_invitablePrev.onClick.AddListener(InvitablePrev);
        m_friendsNext.onClick.AddListener(FriendsNext);
        m_friendsPrev.onClick.AddListener(FriendsPrev);
        m_giftNext.onClick.AddListener(GiftsNext);
        m_giftPrev.onClick.AddListener(GiftsPrev);
        m_inviteButton.onClick.AddListener(OnInviteClicked);
        m_sendGiftButton.onClick.AddListener(OnSendGiftClicked);
        m_acceptGiftsButton.onClick.AddListener(OnCollectGiftsClicked);
        // Plain assignment replaces any earlier handler, so both collection callbacks reach only
        // this panel's OnGiftCollected.
        FacebookSocialUtil.OnGiftCollected = OnGiftCollected;
        FacebookSocialUtil.OnInvitationGiftCollected = OnGiftCollected;
    }

    public override void Start()
    {
        base.Start();
        AutoGToogleGroupSetup.Setup(this);
        // Switching tabs only changes which panel is active. It neither refetches data nor resets
        // any page index.
        modeGToogleGroup.onSelect = (int enumValue) =>
        {
            currentView = (View)enumValue;
            ShowProperPanel();
        };
    }
    

    void ShowProperPanel()
    {
        friendsPanel.SetActive(currentView == View.Friends);
        invitationsPanel.SetActive(currentView == View.Invitations);
        giftsPanel.SetActive(currentView == View.Gifts);
    }

    public override void Activate(bool instant = false)
    {
        base.Activate(instant);
        // When Facebook is not connected, only the not-logged-in holder shows and nothing is
        // fetched. The camera hook below is still added in both cases.
        m_loggedInHolder.SetActive(FacebookPlatform.Instance.IsConnected);
        m_notLoggedInHolder.SetActive(!FacebookPlatform.Instance.IsConnected);

        if (FacebookPlatform.Instance.IsConnected)
        {
            currentView = View.Friends;
            modeGToogleGroup.Select((int)currentView);
            m_currentInvitePage = 0;
            m_currentFriendsPage = 0;
            m_currentGiftsPage = 0;
            // Both fetches complete later. The button updates below see old or null data at this
            // point and are run again by UpdateFriendsList and UpdateInvitableFriendsList when the
            // lists arrive.
            FacebookSocialUtil.GetFriends(null, m_maxFriends, GetFriendsDelegate);
            FacebookPlatform.Instance.GetInvitableFriendsList(null, m_maxInviteFriends, GetInvitableFriendsDelegate);
            // Gifts need no fetch here because they are read synchronously from
            // FacebookSocialUtil.requestsToAccept.
            UpdateGiftsList();
            UpdateInvitableButtons();
            UpdateFriendsButtons();
            UpdateGiftButtons();
            UpdateGiftIndicator();

            GUIPanelSingleton<GUIMainBar>.instance.earnCoinsPanel.Deactivate();
        }

        // The menu camera is turned off only after the show tween finishes. Deactivate turns it
        // back on.
        tweenController.OnFinishedActionAdd(SingletonBehaviour<MenuCameraControler>.instance.TurnOffCamera);
    }

    private void UpdateGiftIndicator()
    {
        // The counter, its indicator and the main menu's gift notification all follow the size of
        // the shared requestsToAccept list.
        this.m_giftToCollectIndicator.SetActive(FacebookSocialUtil.requestsToAccept.Count > 0);
        this.m_giftsToCollect.text = FacebookSocialUtil.requestsToAccept.Count.ToString();
        GUIPanelSingleton<GUIMainMenu>.instance.giftNotification.SetActive(FacebookSocialUtil.requestsToAccept.Count > 0);
    }

    public override void Deactivate (bool instant)
	{
		base.Deactivate (instant); 
        GUIPanelSingleton<GUIMainBar>.instance.earnCoinsPanel.Activate();
        // Friend and invitation rows are only hidden, not destroyed, so the pools are reused on
        // the next fill.
        HideListElements(); 
        SingletonBehaviour<MenuCameraControler>.instance.TurnOnCamera(); 
	}

    private void GetFriendsDelegate(FriendsData friends)
    {
        m_friendsInGame = friends;
        // A null result stores null and stops. Any m_friendsData from an earlier fetch stays in
        // place.
        if (friends == null)
            return;
        Debug.Log(GetFriendIds(m_friendsInGame));
        // The server receives the friends' ids as one comma-separated string, together with the
        // player's id. OnFriendsFetched then parses its reply.
        m_php.FetchFriendsData(GetFriendIds(m_friendsInGame), FacebookSocialUtil.playerId.ToString(), OnFriendsFetched);
    }

    void HideListElements()
    {
        for(int i = 0; i < m_friendItems.Count; i++)
        {
            m_friendItems[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_invitableFriendItems.Count; i++)
        {
            m_invitableFriendItems[i].gameObject.SetActive(false);
        }
    }

    private void GetInvitableFriendsDelegate(FriendsData friends)
    {
        m_invitableFriends = friends;
        if (friends == null)
            return;
        Debug.Log(GetFriendIds(m_invitableFriends));
        UpdateInvitableFriendsList();
    }

    public void GetFriendsLeaderboard(int offset, int count)
    {
        // Both overloads require m_friendsInGame to be non-null, because GetFriendIds reads its
        // Friends list. This overload passes null for the level and 0 for the track.
        m_php.FetchLeaderboard(offset, count, null, 0, null, GetFriendIds(m_friendsInGame), OnFriendsLeaderboardFetched);
    }

    public void GetFriendsLeaderboard(int offset, int count, Level.LevelType level, int trackId)
    {
        m_php.FetchLeaderboard(offset, count, (int)level, trackId, null, GetFriendIds(m_friendsInGame), OnFriendsLeaderboardFetched);
    }

    /// <summary>
    /// A comma goes before every id except the first, so ids a, b and c give "a,b,c" and an empty
    /// list gives an empty string.
    /// </summary>
    string GetFriendIds(FriendsData friends)
    {
        string ids = string.Empty;

        for (int i = 0; i < friends.Friends.Count; i++)
        {
            if(i>0) ids += ",";
            ids += friends.Friends[i].Id;
        }
        return ids;
    }

    void OnFriendsLeaderboardFetched(bool success, string text, byte[] data)
    {
        // Replies are split on newlines with empty lines dropped. Lines that BoardUser.Parse
        // returns null for are skipped. The success flag is not read.
        string[] lines = text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        // This replaces m_friendsData but does not redraw the rows. The new data shows on the next
        // UpdateFriendsList.
        m_friendsData = new List<BoardUser>();

        for(int i = 0; i < lines.Length; i ++)
        {
            BoardUser user = BoardUser.Parse(lines[i]);
            if (user != null)
            {
                m_friendsData.Add(user);
            }
            Debug.Log(lines[i]);
        }
    }


    void OnFriendsFetched(bool success, string text, byte[] data)
    {
        string[] lines = text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        m_friendsData = new List<BoardUser>();

        for (int i = 0; i < lines.Length; i++)
        {
            BoardUser user = BoardUser.Parse(lines[i]);
            if(user != null)
            {
                m_friendsData.Add(user);
            }
            Debug.Log(lines[i]);
        }

        // The page index is not reset here. If the new list is shorter, GetFriendsForList simply
        // returns fewer rows, or none.
        UpdateFriendsList();
    }


    void UpdateFriendsList()
    {
        List<BoardUser> usersInList = GetFriendsForList();

        // The pool grows and shrinks to exactly the page size. With 4 pooled rows and 2 users on
        // the last page, the two rows at the end are destroyed.
        while(usersInList.Count > m_friendItems.Count)
        {
            GameObject friendItem = GameObject.Instantiate(m_friendItemPrefab);
            friendItem.transform.SetParent(m_friendsListHolder.transform);
            // SetParent keeps the world scale by default, so the local scale is reset to one after
            // parenting.
            friendItem.transform.localScale = Vector3.one;
            m_friendItems.Add(friendItem.GetComponent<GUIFriendItemBehaviour>());
        }

        while(usersInList.Count < m_friendItems.Count)
        {
            GameObject.Destroy(m_friendItems[m_friendItems.Count - 1].gameObject);
            m_friendItems.RemoveAt(m_friendItems.Count - 1);
        }

        for (int i = 0; i < usersInList.Count; i ++){
            m_friendItems[i].gameObject.SetActive(true);
            m_friendItems[i].Init(usersInList[i]);
        }

        UpdateFriendsButtons();
    }
   
    List<BoardUser> GetFriendsForList()
    {
        List<BoardUser> result = new List<BoardUser>();

        // The window is [page*size, (page+1)*size), clipped to Count. Page 2 with 4 per page
        // covers indices 8 to 11, so 10 friends yield indices 8 and 9.
        for(int i = m_currentFriendsPage * m_maxFriendsPerPage; i < (m_currentFriendsPage + 1) * m_maxFriendsPerPage && i < m_friendsData.Count; i ++)
        {
            result.Add(m_friendsData[i]);
        }

        return result;
    }

    void UpdateFriendsButtons()
    {
        // Last page index is floor((Count-1)/size). With 10 friends and 4 per page that is 2, so
        // Next shows on pages 0 and 1.
        m_friendsNext.gameObject.SetActive(m_friendsData != null && m_currentFriendsPage < Mathf.FloorToInt((float)(m_friendsData.Count - 1) / (float)m_maxFriendsPerPage));
        m_friendsPrev.gameObject.SetActive(m_friendsData != null && m_currentFriendsPage > 0);
    }

    void FriendsNext()
    {
        // The same last-page formula as the button. With an empty list, (0-1)/4 floors to -1, so
        // neither the page nor the Next button can advance.
        if ((m_friendsData != null) && (m_currentFriendsPage < Mathf.FloorToInt((float)(m_friendsData.Count - 1) / (float)m_maxFriendsPerPage)))
        {
            ++m_currentFriendsPage;
            UpdateFriendsList();
        }
    }

    void FriendsPrev()
    {
        if ((m_friendsData != null) && (m_currentFriendsPage > 0))
        {
            --m_currentFriendsPage;
            UpdateFriendsList();
        }
    }


    void OnSendGiftClicked()
    {
        Debug.Log("Send gift clicked");
        List<string> ids = new List<string>();
        // Only the rows of the current page exist, and Init clears a row's selection when it
        // receives another user. A gift therefore goes only to friends selected on the page on
        // screen.
        for (int i = 0; i < m_friendItems.Count;i++)
        {
            if (m_friendItems[i].m_isSelected && FacebookSocialUtil.CanSendRequest(m_friendItems[i].GetFriendId(), 1))
            {
                Debug.Log(m_friendItems[i].GetFriendId());
                ids.Add(m_friendItems[i].GetFriendId());
                // The send date is recorded here, before SendGift reports back, and again in
                // OnSendGift for the ids it returns.
                FacebookSocialUtil.SaveSendRequestDate(m_friendItems[i].GetFriendId());
            }
        }
        FacebookSocialUtil.SendGift(ids, OnSendGift);
    }

    void OnSendGift(string request, List<string> ids)
    {
        for(int i = 0; i < ids.Count; i++)
        {
            FacebookSocialUtil.SaveSendRequestDate(ids[i]);
        }

        // UpdateVisualsAfterRequest clears every row's selection and shows the marker for friends
        // now refused by CanSendRequest.
        RefreshFriendItemsAfterRequest();
    }

    private void RefreshFriendItemsAfterRequest()
    {
        for(int i = 0; i < m_friendItems.Count; i ++)
        {
            m_friendItems[i].UpdateVisualsAfterRequest();
        }
    }
    

    void UpdateInvitableFriendsList()
    {
        // This uses the same pooling pattern as UpdateFriendsList, but with the invitable prefab,
        // holder and page index.
        List<Friend> usersInList = GetInvitableFriendsForList();

        while (usersInList.Count > m_invitableFriendItems.Count)
        {
            GameObject friendItem = GameObject.Instantiate(m_invitableFriendItemPrefab);
            friendItem.transform.SetParent(m_invitableFriendsHolder.transform);
            friendItem.transform.localScale = Vector3.one;
            m_invitableFriendItems.Add(friendItem.GetComponent<GUIInvitableFriendItemBehaviour>());
        }

        while (usersInList.Count < m_invitableFriendItems.Count)
        {
            GameObject.Destroy(m_invitableFriendItems[m_invitableFriendItems.Count - 1].gameObject);
            m_invitableFriendItems.RemoveAt(m_invitableFriendItems.Count - 1);
        }

        for (int i = 0; i < usersInList.Count; i++)
        {
            m_invitableFriendItems[i].gameObject.SetActive(true);
            m_invitableFriendItems[i].Init(usersInList[i]);
        }

        UpdateInvitableButtons();
    }

    List<Friend> GetInvitableFriendsForList()
    {
        List<Friend> result = new List<Friend>();

        // Same windowing as GetFriendsForList. It requires m_invitableFriends to be non-null.
        for (int i = m_currentInvitePage * m_maxInvitesPerPage; i < (m_currentInvitePage + 1) * m_maxInvitesPerPage && i < m_invitableFriends.Friends.Count; i++)
        {
            result.Add(m_invitableFriends.Friends[i]);
        }

        return result;
    }

    void UpdateInvitableButtons()
    {
        // The last page is floor((Count-1)/m_maxInvitesPerPage). With 9 friends and 4 per page
        // that is page 2.
        m_invitableNext.gameObject.SetActive(m_invitableFriends != null && m_currentInvitePage < Mathf.FloorToInt((float)(m_invitableFriends.Friends.Count - 1) / (float)m_maxInvitesPerPage));
        m_invitablePrev.gameObject.SetActive(m_invitableFriends != null && m_currentInvitePage > 0);
    }

    void InvitableNext()
    {
        if ((m_invitableFriends != null) && (m_currentInvitePage < Mathf.FloorToInt((float)(m_invitableFriends.Friends.Count - 1) / (float)m_maxInvitesPerPage)))
        {
            ++m_currentInvitePage;
            UpdateInvitableFriendsList();
        }
    }

    void InvitablePrev()
    {
        if (m_currentInvitePage > 0)
        {
            --m_currentInvitePage;
            UpdateInvitableFriendsList();
        }
    }


    void OnInviteClicked()
    {
        Debug.Log("Invite clicked");
        List<string> ids = new List<string>();
        for (int i = 0; i < m_invitableFriendItems.Count; i++)
        {
            // The delay must match GUIInvitableFriendItemBehaviour, which uses the same check for its
            // selection and marker.
            if (m_invitableFriendItems[i].m_isSelected && FacebookSocialUtil.CanSendRequest(m_invitableFriendItems[i].GetFriendId(), FacebookSocialUtil.delayBetweenInvitesInDays))
            {
                Debug.Log(m_invitableFriendItems[i].GetFriendId());
                ids.Add(m_invitableFriendItems[i].GetFriendId());
            }
        }
        FacebookSocialUtil.SendInvitation(ids, OnSendInvitation);
    }

    void OnSendInvitation(string request, List<string> ids)
    {
        for (int i = 0; i < ids.Count; i++)
        {
            FacebookSocialUtil.SaveSendRequestDate(ids[i]);
        }

        // Only the invitation rows are refreshed. Friend rows keep their state until the next gift
        // send or collection.
        for (int i = 0; i < m_invitableFriendItems.Count; i++)
        {
            m_invitableFriendItems[i].UpdateVisualsAfterRequest();
        }
    }

    void UpdateGiftsList()
    {
        // Gift requests come straight from the shared FacebookSocialUtil list, so any change made
        // there shows up on the next call.
        List<RequestData> requests = GetRequestsForList();

        while (requests.Count > m_giftItems.Count)
        {
            GameObject giftItem = GameObject.Instantiate(m_giftsItemPrefab);
            giftItem.transform.SetParent(m_giftsHolder.transform);
            giftItem.transform.localScale = Vector3.one;
            m_giftItems.Add(giftItem.GetComponent<GUIGiftItemBehaviour>());
        }

        while (requests.Count < m_giftItems.Count)
        {
            GameObject.Destroy(m_giftItems[m_giftItems.Count - 1].gameObject);
            m_giftItems.RemoveAt(m_giftItems.Count - 1);
        }

        for (int i = 0; i < requests.Count; i++)
        {
            m_giftItems[i].gameObject.SetActive(true);
            // The reward amounts reach the row only for its labels. The rewards themselves are
            // granted by OnGiftCollected.
            m_giftItems[i].Init(requests[i], m_cash, m_reputation, m_timeshift);
        }

        UpdateGiftButtons();
        UpdateGiftIndicator();
    }

    private List<RequestData> GetRequestsForList()
    {
        List<RequestData> result = new List<RequestData>();
        List<RequestData> requestsToAccept = FacebookSocialUtil.requestsToAccept;
        for (int i = m_currentGiftsPage * m_maxGiftsPerPage; i < (m_currentGiftsPage + 1) * m_maxGiftsPerPage && i < requestsToAccept.Count; i++)
        {
            result.Add(requestsToAccept[i]);
        }

        return result;
    }

    void UpdateGiftButtons()
    {
        List<RequestData> requestsToAccept = FacebookSocialUtil.requestsToAccept;
        // With 5 requests and 4 per page, the last page is floor(4/4) = 1, so Next shows only on
        // page 0.
        m_giftNext.gameObject.SetActive(requestsToAccept != null && m_currentGiftsPage < Mathf.FloorToInt((float)(requestsToAccept.Count - 1) / (float)m_maxGiftsPerPage));
        m_giftPrev.gameObject.SetActive(requestsToAccept != null && m_currentGiftsPage > 0);
    }

    void GiftsNext()
    {
        List<RequestData> requestsToAccept = FacebookSocialUtil.requestsToAccept;
        if ((requestsToAccept != null) && (m_currentGiftsPage < Mathf.FloorToInt((float)(requestsToAccept.Count - 1) / (float)m_maxGiftsPerPage)))
        {
            ++m_currentGiftsPage;
            UpdateGiftsList();
        }
    }

    void GiftsPrev()
    {
        if ((FacebookSocialUtil.requestsToAccept != null) && (m_currentGiftsPage > 0))
        {
            --m_currentGiftsPage;
            UpdateGiftsList();
        }
    }

    void OnCollectGiftsClicked()
    {
        Debug.Log("Collect gifts clicked");
        // Every request on the current page is processed with the gold and reputation reward. Each
        // result returns through FacebookSocialUtil.OnGiftCollected, which Awake points at
        // OnGiftCollected.
        List<RequestData> requests = GetRequestsForList();

        for (int i = 0; i < requests.Count; i++)
        {
            FacebookSocialUtil.ProcessRequest(requests[i], FacebookSocialUtil.RewardChoice.GoldRep);
        }
    }

    void OnInvitationGiftCollected(string FBID, FacebookSocialUtil.RewardChoice choice)
    {
        Debug.Log("Invitation gift collected");
        UpdateGiftsList();
    }

    void OnGiftCollected(string FBID, FacebookSocialUtil.RewardChoice choice)
    {
        if(choice == FacebookSocialUtil.RewardChoice.GoldRep)
        {
            PlayerResources.cash.ModifyValue(m_cash);
            PlayerResources.Reputation.DailyReputation.Increase(m_reputation);
        }
        else
        {
            // ModifyTime receives the timeshift as a fraction of maxTimeInSec. For example,
            // m_timeshift 2 over a maximum of 20 gives 0.1.
            PlayerResources.timeShift.ModifyTime(m_timeshift / PlayerResources.timeShift.maxTimeInSec);
        }

        Debug.Log("Gift collected");
        // After each collection, the gift rows, the counter and the friend-row markers are all
        // redrawn from the current shared data.
        UpdateGiftsList();
        RefreshFriendItemsAfterRequest();
    }
}
