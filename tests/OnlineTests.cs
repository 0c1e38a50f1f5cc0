/*
 * Exercises Facebook log-in and log-out, the friends, gifts and invitations screens, the
 * leaderboard pop-up, opponent search, and ghost downloads. The player is 1001, and
 * FacebookBackend.Requests holds requests between users, with the request kind carried as rt in
 * the Data JSON. Receive adds requests to that list and Sent counts them. Texts reads row labels,
 * Fetched turns a callback fetch into a value by waiting up to 10 seconds, and Board calls
 * LeaderboardManager fetches by name through reflection. Tests that change shared state (the
 * server secret key, Me, invitable friends, private fields) put it back in finally blocks so later
 * tests see the original values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CyriVio.MultiplatformSDK;
using DriftZone.IntegrationTests;
using Facebook.Unity;
using GamePlay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : PlayerTest
{
    const string Friends = "GUI/Panel Friends/loggedInHolder/";
    const string Leaderboard = "GUI/Panel Pop Up/Panel Leaderboards/";

    static StandInServers.GameServer Server { get { return Player.Services.GameServer; } }

    public OnlineTests()
    {
        // Both lists outlive a single test, so each test starts with no requests waiting to be
        // accepted and none addressed to 1001.
        FacebookSocialUtil.requestsToAccept.Clear();
        FacebookBackend.Requests.RemoveAll(r => r.ToId == "1001");
    }

    /// <summary>Calls a fetch of the scene's LeaderboardManager (a class internal to the game).</summary>
    static void Board(string fetch, params object[] args)
    {
        // The component and the method are resolved by name, so args must match the fetch's
        // parameters in order and type, and results arrive only through a callback placed in args.
        var manager = Find("PHPBinding").GetComponent("LeaderboardManager");
        manager.GetType().GetMethod(fetch).Invoke(manager, args);
    }

    /// <summary>A request from a friend (1002 Anna, 1003 Ken) waiting for the player on Facebook.</summary>
    static FacebookRequest Receive(string fromId, string type)
    {
        // The Id is a new hyphen-free GUID, so every request is distinct. Any sender other than
        // 1002 gets the second name. Data is built in exactly the shape Sent matches.
        var request = new FacebookRequest { Id = Guid.NewGuid().ToString("N"), FromId = fromId, FromName = fromId == "1002" ? "Anna Drift" : "Ken Slide", ToId = "1001", Data = "{\"rt\":\"" + type + "\"}" };
        FacebookBackend.Requests.Add(request);
        return request;
    }

    static IEnumerable<FacebookRequest> Sent(string toId, string type)
    {
        // Data is compared as exact text, so a request whose JSON has extra fields or different
        // spacing is not counted.
        return FacebookBackend.Requests.Where(r => r.FromId == "1001" && r.ToId == toId && r.Data == "{\"rt\":\"" + type + "\"}");
    }

    static string[] Texts(string holder, string child)
    {
        // Every descendant with the given name is read in hierarchy order, so the array follows
        // the row order on screen. A match without a Text component would throw.
        return Find(holder).GetComponentsInChildren<Transform>().Where(t => t.name == child).Select(t => t.GetComponent<Text>().text).ToArray();
    }

    static T Fetched<T>(Action<Action<T>> fetch) where T : class
    {
        // The callback stores its answer while the wait polls for it, so a fetch that never
        // answers, or answers null, fails the assert.
        T result = null;
        fetch(r => result = r);
        Assert.True(RealTime.Wait(() => result != null, 10));
        return result;
    }

    [Fact]
    public void TheFacebookButtonLogsInRegistersThePlayerAndLogsOut()
    {
        // Best scores of all zone and track levels are saved first and restored in finally,
        // because log-in sends them. With 1200 on the first level, 800 on the last and 0
        // elsewhere, the server user is expected to hold their sum, 2000.
        var levels = LevelsManager.instance;
        levels.Load();
        var all = levels.zoneSeasonManager.GetPureSeasons().Concat(levels.trackSeasonManager.GetPureSeasons()).SelectMany(s => s.pureLevels).ToList();
        var best = all.Select(l => l.levelStatistic.BestScore).ToList();
        // A waiting gift from 1003 is what makes the gift notification appear once the player is
        // logged in.
        Receive("1003", "gft");
        // The picture is cleared so that the non-null check afterwards proves log-in fetched it.
        FacebookSocialUtil.picture = null;
        try
        {
            all.ForEach(l => l.levelStatistic.BestScore = 0);
            all[0].levelStatistic.BestScore = 1200;
            all[all.Count - 1].levelStatistic.BestScore = 800;
            Run("tap GUI/Panel Main Menu/buttonFacebook");
        }
        finally
        {
            for (int i = 0; i < all.Count; i++)
                all[i].levelStatistic.BestScore = best[i];
        }
        Assert.True(FacebookPlatform.Instance.IsConnected);
        Assert.Equal("Player One", PlatformConnector.FullName);
        Assert.Equal("en_US", PlatformConnector.FullLocale);
        Assert.NotNull(FacebookSocialUtil.picture);
        var user = Server.Users[FacebookSocialUtil.playerId];
        Assert.Equal(new[] { "1001", "Player One", "en_US" }, new[] { user.FBId, user.Name, user.Country });
        Assert.Equal(2000, user.Score);
        var icon = Find("GUI/Panel Main Menu/buttonFacebook/facebookIcon");
        Assert.Equal("facebook connected", icon.GetComponent<Image>().sprite.name);
        // Log-in starts a repeating RefreshRequests invoke, and log-out cancels it and hides the
        // notification.
        Assert.True(GUIManager.instance.IsInvoking("RefreshRequests"));
        Assert.True(Shown("GUI/Panel Main Menu/buttonFriends/giftNotification"));

        Run("tap GUI/Panel Main Menu/buttonFacebook");
        Assert.False(FacebookPlatform.Instance.IsConnected);
        Assert.Equal("facebook not connected", icon.GetComponent<Image>().sprite.name);
        Assert.False(GUIManager.instance.IsInvoking("RefreshRequests"));
        Assert.False(Shown("GUI/Panel Main Menu/buttonFriends/giftNotification"));
    }

    [Fact]
    public void TheFriendsScreenListsFriendsWithScoresFlagsAndPicturesAPageAtATime()
    {
        Run("tap GUI/Panel Main Menu/buttonFriends");
        Assert.True(Shown("GUI/Panel Friends/notLoggedInHolder"));
        Assert.False(Shown("GUI/Panel Friends/loggedInHolder"));
        Run("key Escape");
        Run("tap GUI/Panel Main Menu/buttonFacebook");
        // A page size of 1 is forced into the private field so the two friends span two pages.
        typeof(GUIFriends).GetField("m_maxFriendsPerPage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GUIFriends.instance, 1);
        Run("tap GUI/Panel Main Menu/buttonFriends");
        string list = Friends + "friendsPanel/friendsListHolder";
        Assert.Equal(new[] { "Anna Drift" }, Texts(list, "username"));
        // The score is formatted with the current culture's n0 group separators, so the expected
        // text is built the same way.
        Assert.Equal(new[] { 18450.ToString("n0") }, Texts(list, "score"));
        var row = Find(list + "/friendItemPrefab(Clone)");
        Assert.Equal("PL", row.transform.Find("flag").GetComponent<Image>().overrideSprite.name);
        Assert.Equal(64, row.transform.Find("userIcon").GetComponent<Image>().overrideSprite.texture.width);
        Assert.False(Shown(Friends + "friendsPanel/friendsPrev"));
        Run("tap " + Friends + "friendsPanel/friendsNext");
        Assert.Equal(new[] { "Ken Slide" }, Texts(list, "username"));
        Assert.Equal("JP", Find(list + "/friendItemPrefab(Clone)/flag").GetComponent<Image>().overrideSprite.name);
        Assert.False(Shown(Friends + "friendsPanel/friendsNext"));
        Run("tap " + Friends + "friendsPanel/friendsPrev");
        Assert.Equal(new[] { "Anna Drift" }, Texts(list, "username"));
    }

    [Fact]
    public void GiftsGoOutOnceADayInvitationsGoOutAndAReceivedGiftIsCollected()
    {
        // Totals are read up front and the asserts compare differences, since earlier tests may
        // have changed the starting values.
        int cash = PlayerResources.cash.value, reputation = PlayerResources.Reputation.DailyReputation.value;
        int gifts = Sent("1002", "gft").Count(), invitations = Sent("1004", "inv").Count();
        var received = Receive("1002", "gft");
        Run("tap GUI/Panel Main Menu/buttonFacebook");
        Assert.True(Shown("GUI/Panel Main Menu/buttonFriends/giftNotification"));
        Run("tap GUI/Panel Main Menu/buttonFriends");
        string row = Friends + "friendsPanel/friendsListHolder/friendItemPrefab(Clone)";
        // The gift is sent twice, yet only one goes out: after the first send the friend is
        // throttled and the row shows alreadyRequested.
        for (int i = 0; i < 2; i++)
        {
            Run("tap " + row);
            Run("tap " + Friends + "friendsPanel/sendGiftButton");
        }
        Assert.Equal(gifts + 1, Sent("1002", "gft").Count());
        Assert.True(Shown(row + "/alreadyRequested"));

        Run("tap " + Friends + "invitationsToggle");
        Assert.False(Shown(Friends + "friendsPanel"));
        Run("tap " + Friends + "invitationsPanel/invitableFriendsHolder/invitableFriendItemPrefab(Clone)");
        Run("tap " + Friends + "invitationsPanel/inviteButton");
        Assert.Equal(invitations + 1, Sent("1004", "inv").Count());
        Assert.True(Shown(Friends + "invitationsPanel/invitableFriendsHolder/invitableFriendItemPrefab(Clone)/alreadyInvited"));

        Run("tap " + Friends + "giftsToggle");
        // The counter on the gifts tab equals the number of requests waiting to be accepted.
        Assert.Equal(FacebookSocialUtil.requestsToAccept.Count.ToString(), Find(Friends + "giftsToggle/giftToCollectIndicator/giftsToCollect").GetComponent<Text>().text);
        var gift = Find(Friends + "giftsPanel/giftsHolder/giftsItemPrefab(Clone)");
        Assert.Equal("Anna Drift", gift.transform.Find("userName").GetComponent<Text>().text);
        int waiting = FacebookSocialUtil.requestsToAccept.Count;
        // Collecting as cash pays 50 cash and 10 daily reputation and deletes the request from
        // Facebook. No return gift goes out, since one was already sent to 1002 today.
        Run("tap " + Friends + "giftsPanel/giftsHolder/giftsItemPrefab(Clone)/buttonCash");
        Assert.Equal(waiting - 1, FacebookSocialUtil.requestsToAccept.Count);
        Assert.Equal(cash + 50, PlayerResources.cash.value);
        Assert.Equal(reputation + 10, PlayerResources.Reputation.DailyReputation.value);
        Assert.Equal(gifts + 1, Sent("1002", "gft").Count());
        Assert.DoesNotContain(received, FacebookBackend.Requests);
    }

    /// <summary>
    /// An invitation gift is rewarded without a return gift; a gift from a friend not sent to
    /// today is returned and rewarded; a received invitation is answered with an invitation gift
    /// and deleted, as is a request of an unknown kind; the time-shift reward refills time shift.
    /// </summary>
    [Fact]
    public void GiftRewardKindsAndTheThrottlePerFriend()
    {
        // Throttling reads a date saved under FBR- followed by the id. After a send today, 1002 is
        // blocked for one day, while 1003 has no saved date.
        FacebookSocialUtil.SaveSendRequestDate("1002");
        Assert.False(FacebookSocialUtil.CanSendRequest("1002", 1));
        Assert.True(FacebookSocialUtil.CanSendRequest("1003", 1));
        // A date 10 days back still blocks within delayBetweenInvitesInDays but not within one
        // day. A check that passes removes the key.
        PlayerPrefs.SetString("FBR-1004", DateTime.Now.AddDays(-10).ToBinary().ToString());
        Assert.False(FacebookSocialUtil.CanSendRequest("1004", FacebookSocialUtil.delayBetweenInvitesInDays));
        Assert.True(FacebookSocialUtil.CanSendRequest("1004", 1));
        Assert.False(PlayerPrefs.HasKey("FBR-1004"));

        Run("tap GUI/Panel Main Menu/buttonFacebook");
        var invitationGift = Receive("1003", "igf");
        var gift = Receive("1003", "gft");
        var invitation = Receive("1002", "inv");
        var unknown = Receive("1002", "xyz");
        // The refresh sorts the four requests. The invitation from 1002 is answered with a single
        // igf and deleted, the unknown kind is deleted, and both requests from 1003 wait in
        // arrival order.
        GUIManager.instance.RefreshRequests();
        Assert.Single(Sent("1002", "igf"));
        Assert.DoesNotContain(invitation, FacebookBackend.Requests);
        Assert.DoesNotContain(unknown, FacebookBackend.Requests);
        var gifts = FacebookSocialUtil.requestsToAccept.ToList();
        Assert.Equal(new[] { invitationGift.Id, gift.Id }, gifts.Select(r => r.Id));

        int cash = PlayerResources.cash.value, kenGifts = Sent("1003", "gft").Count();
        // With a 10-second maximum and 0 seconds left, the two TimeShift rewards bring
        // timeLeftInSec to 4 and pay no cash. Only the plain gift from 1003 is returned, and no
        // request to 1001 remains.
        PlayerResources.timeShift.maxTimeInSec = 10;
        PlayerResources.timeShift.SetTime(0);
        foreach (var request in gifts)
            FacebookSocialUtil.ProcessRequest(request, FacebookSocialUtil.RewardChoice.TimeShift);
        Assert.Equal(4f, PlayerResources.timeShift.timeLeftInSec, 3);
        Assert.Equal(cash, PlayerResources.cash.value);
        Assert.Equal(kenGifts + 1, Sent("1003", "gft").Count());
        Assert.Empty(FacebookSocialUtil.requestsToAccept);
        Assert.DoesNotContain(FacebookBackend.Requests, r => r.ToId == "1001");
    }

    /// <summary>
    /// A log-in with an expired token reports the failure; a turned-down publish permission is
    /// answered once, so a collected gift pays once; a request sent through the Graph API returns
    /// its recipients.
    /// </summary>
    [Fact]
    public void FacebookCallsAnswerOnceWithTheFailureOrTheRecipients()
    {
        var logins = new List<bool>();
        // The expired token fails the connect, and the callback runs exactly once, with false.
        FacebookPlatform.Instance.ConnectToPlatform(new PlatformConnector.PlatformConnectorConfig { FacebookToken = "expired" }, (ok, id) => logins.Add(ok));
        Assert.Equal(new[] { false }, logins);

        Receive("1003", "gft");
        Run("tap GUI/Panel Main Menu/buttonFacebook");
        int cash = PlayerResources.cash.value;
        var posted = new List<bool>();
        var sent = new List<List<string>>();
        var me = FacebookBackend.Me;
        try
        {
            // No user to sign in: the log-in prompt for the publish permission is turned down.
            FacebookBackend.Me = null;
            // With no user signed in, each call still answers once: the post reports false, the
            // gift send returns an empty recipient list, and the collect pays 50 cash a single
            // time.
            FacebookSocialUtil.SentScreenshot("drift", new Texture2D(8, 8), posted.Add);
            FacebookSocialUtil.SendGift(new List<string> { "1002" }, (request, ids) => sent.Add(ids));
            FacebookSocialUtil.ProcessRequest(FacebookSocialUtil.requestsToAccept.Single(), FacebookSocialUtil.RewardChoice.GoldRep);
        }
        finally
        {
            // Me is restored so later tests can log in.
            FacebookBackend.Me = me;
        }
        Assert.Equal(new[] { false }, posted);
        Assert.Empty(Assert.Single(sent));
        Assert.Equal(cash + 50, PlayerResources.cash.value);

        List<string> recipients = null;
        FacebookPlatform.Instance.SendAppRequestThroughApi("1002", "Gift", "{\"rt\":\"gft\"}", (request, ids) => recipients = ids);
        Assert.Equal(new[] { "1002" }, recipients);
    }

    /// <summary>
    /// The friends screen opens again on the first page of each list, a full last page offers no
    /// next page, and a row switched to another friend while the first one's picture loads keeps
    /// the default picture.
    /// </summary>
    [Fact]
    public void TheFriendsScreenReopensOnTheFirstPagesAndARowShowsOnlyItsOwnFriendsPicture()
    {
        // A third invitable friend, 1005, is added and then removed in finally, so with one invite
        // per page the last page holds it alone.
        FacebookBackend.InvitableFriends.Add(new FacebookUser { Id = "1005", Name = "Lia Turn" });
        try
        {
            // Eight gifts, four from each sender, fill two pages of four. The second page is
            // therefore all from 1003 and offers no next page.
            foreach (string from in new[] { "1002", "1002", "1002", "1002", "1003", "1003", "1003", "1003" })
                Receive(from, "gft");
            Run("tap GUI/Panel Main Menu/buttonFacebook");
            typeof(GUIFriends).GetField("m_maxInvitesPerPage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GUIFriends.instance, 1);
            Run("tap GUI/Panel Main Menu/buttonFriends");
            string gifts = Friends + "giftsPanel/", invitations = Friends + "invitationsPanel/";
            Run("tap " + Friends + "giftsToggle");
            Run("tap " + gifts + "giftNext");
            Assert.Equal(Enumerable.Repeat("Ken Slide", 4), Texts(gifts + "giftsHolder", "userName"));
            Assert.False(Shown(gifts + "giftNext"));
            Run("tap " + Friends + "invitationsToggle");
            Run("tap " + invitations + "invitableNext");
            Assert.Equal(new[] { "Lia Turn" }, Texts(invitations + "invitableFriendsHolder", "username"));
            Assert.False(Shown(invitations + "invitableNext"));
            // Back to Tom and on to Lia, whose picture the host lacks, before Tom's picture arrives.
            UnityEngine.EventSystems.PointerInput.Click(Find(invitations + "invitablePrev"));
            UnityEngine.EventSystems.PointerInput.Click(Find(invitations + "invitableNext"));
            Run("wait 2");
            var row = Find(invitations + "invitableFriendsHolder/invitableFriendItemPrefab(Clone)");
            var item = row.GetComponent("GUIInvitableFriendItemBehaviour");
            Assert.Same(item.GetType().GetField("m_defaultSprite", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item), row.transform.Find("userIcon").GetComponent<Image>().overrideSprite);

            // Closing and reopening the screen resets each list to its first page, so no previous
            // button shows.
            Run("key Escape");
            Run("tap GUI/Panel Main Menu/buttonFriends");
            Run("tap " + Friends + "giftsToggle");
            Assert.Equal(Enumerable.Repeat("Anna Drift", 4), Texts(gifts + "giftsHolder", "userName"));
            Assert.False(Shown(gifts + "giftPrev"));
            Run("tap " + Friends + "invitationsToggle");
            Assert.Equal(new[] { "Tom Grip" }, Texts(invitations + "invitableFriendsHolder", "username"));
            Assert.False(Shown(invitations + "invitablePrev"));
        }
        finally
        {
            FacebookBackend.InvitableFriends.RemoveAll(u => u.Id == "1005");
        }
    }

    [Fact]
    public void TheLeaderboardPopUpShowsTheTopPlayersGloballyAndLocallyAndKeepsAPageUntilItExpires()
    {
        Run("tap GUI/Panel Main Menu/buttonFacebook");
        Run("tap GUI/Panel Main Menu/buttonFriends");
        Run("tap GUI/Panel Friends/buttonLeaderboards");
        string items = Leaderboard + "scroll/itemsHolder";
        var names = Texts(items, "username");
        // NumberStyles.Number accepts the group separators the score labels are shown with.
        var scores = Texts(items, "score").Select(s => int.Parse(s, System.Globalization.NumberStyles.Number)).ToList();
        // The top-10 fetch shows 7 to 10 rows, sorted by descending score and numbered from 1, and
        // includes the player.
        Assert.InRange(names.Length, 7, 10);
        Assert.Equal(new[] { "Max Power", "Anna Drift" }, names.Take(2));
        Assert.Contains("Player One", names);
        Assert.Equal(scores.OrderByDescending(s => s), scores);
        Assert.Equal(Enumerable.Range(1, names.Length).Select(i => i.ToString()), Texts(items, "position"));

        // The local board keeps only riders flagged US, so 1002 drops out while the player stays.
        Run("tap " + Leaderboard + "localToggle");
        var local = Texts(items, "username");
        Assert.Contains("Player One", local);
        Assert.DoesNotContain("Anna Drift", local);
        Assert.All(Find(items).GetComponentsInChildren<Transform>().Where(t => t.name == "flag"), f => Assert.Equal("US", f.GetComponent<Image>().overrideSprite.name));

        // A second fetch while the page is still valid returns the same cached object. Once
        // validityEndTime is moved into the past, the next fetch builds a new one.
        var page = Fetched<LeaderboardData>(done => Board("FetchGlobalLeaderboard", 0, 10, done));
        Assert.Same(page, Fetched<LeaderboardData>(done => Board("FetchGlobalLeaderboard", 0, 10, done)));
        page.validityEndTime = DateTime.UtcNow.AddSeconds(-1);
        var fresh = Fetched<LeaderboardData>(done => Board("FetchGlobalLeaderboard", 0, 10, done));
        Assert.NotSame(page, fresh);
    }

    [Fact]
    public void TheOpponentSearchFindsARiderNearTheScoreAndBringsTheGhost()
    {
        // The server Id of the user with Facebook id 1003 is the opponent expected further down.
        int ken = Server.Users.Values.First(u => u.FBId == "1003").Id;
        var results = new List<IntegrationTest.Result>();
        Action<IntegrationTest.Result> onFinished = results.Add;
        // Finished is a static event, so the handler is removed in finally to keep it from
        // collecting results in other tests.
        IntegrationTest.Finished += onFinished;
        try
        {
            // The search runs twice with a score of 4000, first with spread 500 and then with
            // spread 10. Results are expected to be pass then fail, so only the wider spread finds
            // a rider.
            foreach (int spread in new[] { 500, 10 })
            {
                var go = new GameObject("GetOponentForMultiplayerTest");
                // The object is built inactive so the private fields can be set by reflection
                // before activation starts the test.
                go.SetActive(false);
                var test = go.AddComponent<GetOponentForMultiplayerTest>();
                foreach (var value in new Dictionary<string, object> { { "m_php", PHPBinding.instance }, { "m_id", 0 }, { "m_score", 4000 }, { "m_spread", spread }, { "m_level", Level.LevelType.Fuji }, { "m_track", 1 } })
                    typeof(GetOponentForMultiplayerTest).GetField(value.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(test, value.Value);
                go.SetActive(true);
                Assert.True(RealTime.Wait(() => results.Any(r => r.TestObject == go), 10));
            }
        }
        finally
        {
            IntegrationTest.Finished -= onFinished;
        }
        Assert.Equal(new[] { true, false }, results.Select(r => r.Passed));

        var opponent = Fetched<BoardUser>(done => PHPBinding.instance.FetchOponent("0", 4000, 500, 0, 1, done, ratio => { }));
        // The direct fetch with spread 500 returns the rider with Facebook id 1003 at 3900, which
        // is 100 below 4000.
        Assert.Equal(new object[] { ken, "Ken Slide", 3900 }, new object[] { opponent.Id, opponent.Name, opponent.Score });
        var ghosts = new GameObject("Ghost").AddComponent<GhostController>();
        var loaded = Fetched<byte[]>(done => PHPBinding.instance.GetLevelGhost(opponent.Id.ToString(), 0, 1, done));
        // That rider's downloaded ghost, once loaded, gives the second GhostData component a Count
        // of 3.
        ghosts.LoadGhost(loaded);
        Assert.Equal(3, ghosts.GetComponents<GhostData>()[1].Count);
    }

    [Fact]
    public void BoardLinesParseAndTheServerAcceptsTheRequestHashesButAFailedCallReturnsNothing()
    {
        // The user id and Facebook id are taken from the front, and the score, country and picture
        // from the end, so the pipes inside the name are kept. Here the name is the three middle
        // fields, and the empty last field before the carriage return gives a null picture.
        var user = BoardUser.Parse("7|1002|Anna|The|Drifter|18450|pl_PL|\r");
        Assert.Equal(new object[] { 7, "1002", "Anna|The|Drifter", 18450, "pl_PL", null }, new object[] { user.Id, user.FBId, user.Name, user.Score, user.Country, user.PictureUrl });
        Assert.Equal("http://x/p", BoardUser.Parse("1|2|Bo|5|US|http://x/p").PictureUrl);
        // Null or empty text, a missing field, or a non-number id or score gives null rather than
        // throwing.
        foreach (string bad in new[] { null, "", "1|2|Bo|5|US", "x|2|Bo|5|US|", "1|2|Bo|five|US|" })
            Assert.Null(BoardUser.Parse(bad));
        // The first line is the validity in seconds, so 60 ends about a minute from now. Blank
        // lines are skipped, and every other line is one user.
        var board = LeaderboardData.Parse("60\n1|2|Bo|50|US|\n\n3|4|Al|40|PL|\n");
        Assert.Equal(2, board.Count);
        Assert.Equal("Al", board[1].Name);
        Assert.InRange((board.validityEndTime - DateTime.UtcNow).TotalSeconds, 55, 60);
        // A validity that is not a number or is negative, or any line that fails to parse, makes
        // the whole board null. A bare 0 gives an empty board.
        foreach (string bad in new[] { null, "", "soon\n1|2|Bo|50|US|", "-5\n", "60\n1|2|Bo|50|US|\nbroken" })
            Assert.Null(LeaderboardData.Parse(bad));
        Assert.Equal(0, LeaderboardData.Parse("0").Count);

        var php = PHPBinding.instance;
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", php.Md5Sum(string.Empty));
        // Offset and count go into the hash joined as text ("23"), as the server checks them.
        var part = Fetched<string>(done => php.FetchLeaderboard(2, 3, null, 0, null, null, (ok, text, data) => done(ok ? text : "failed: " + text)));
        Assert.Equal(3, LeaderboardData.Parse(part).Count);
        string key = Server.SecretKey;
        try
        {
            // With a changed secret key the server refuses with 403. The local-leaderboard fetch
            // then never calls back, so the flag is still false after a one-second wait.
            Server.SecretKey = "changed";
            var failed = Fetched<string>(done => php.FetchUser("1", null, (ok, text, data) => done(ok ? "ok" : text)));
            Assert.Contains("403", failed);
            bool called = false;
            Board("FetchLocalLeaderboard", 0, 10, "PL", (Action<LeaderboardData>)(data => called = true));
            RealTime.Wait(() => called, 1);
            Assert.False(called);
        }
        finally
        {
            Server.SecretKey = key;
        }
    }

    /// <summary>
    /// A ghost asked for with no ride or duel on the server, with a refused request, or before any
    /// server answered, reports failure to its caller.
    /// </summary>
    [Fact]
    public void AGhostRequestThatGetsNoGhostReportsFailure()
    {
        var php = PHPBinding.instance;
        var answers = new List<string>();
        // Each failure is recorded as "False True", meaning not ok and no data.
        Action<bool, string, byte[]> done = (ok, text, data) => answers.Add(ok + " " + (data == null));
        php.GetLevelGhost("999", 0, 1, done, null);
        php.GetDuelGhost(1, 999, done);
        Assert.True(RealTime.Wait(() => answers.Count == 2, 10));
        string key = Server.SecretKey;
        try
        {
            Server.SecretKey = "changed";
            php.GetLevelGhost("1", 0, 1, done, null);
            php.GetDuelGhost(1, 1, done);
            Assert.True(RealTime.Wait(() => answers.Count == 4, 10));
        }
        finally
        {
            Server.SecretKey = key;
        }
        // Clearing the private ActiveServerAddress makes both ghost calls fail without a server
        // answer. The overload that takes only a data callback answers with null.
        var address = typeof(PHPBinding).GetField("ActiveServerAddress", BindingFlags.Instance | BindingFlags.NonPublic);
        object active = address.GetValue(php);
        try
        {
            address.SetValue(php, null);
            php.GetLevelGhost("1", 0, 1, done, null);
            php.GetDuelGhost(1, 1, done);
            php.GetLevelGhost("1", 0, 1, data => answers.Add("data " + (data == null)));
        }
        finally
        {
            address.SetValue(php, active);
        }
        // Six failures come from the three pairs of calls, followed by the null answer from the
        // data-only overload.
        Assert.Equal(Enumerable.Repeat("False True", 6).Concat(new[] { "data True" }), answers);
    }
}
