/*
 * Connects the game's payments, platform-login and remote-notification interfaces to the Facebook
 * Unity SDK, and adds social helpers for sharing, app requests and friend lists. Login starts at
 * ConnectToPlatform, which initializes the SDK and then takes one of two paths: an interactive
 * read-permission login, or, when a token is configured, a chain of Graph calls. Both paths end
 * with a "me" details query that fills PlatformConnector's static profile fields, sets IsConnected
 * and reports the user id. Social calls check AccessToken and IsConnected first; when a permission
 * is missing they request it and retry from OnLoginComplete's continuation. Payments need that
 * login first: RequestProductsData fetches the user's currency, then price points from the
 * servers, and BuyItem opens the canvas pay dialog, whose outcome is passed on to the Payments
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Facebook.MiniJSON;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyriVio.MultiplatformSDK
{
    /// <summary>
    /// One component instance, reached through Instance, holds all the state for the three
    /// interfaces, so login state set here is what payments and notifications later read.
    /// </summary>
    public class FacebookPlatform : MonoBehaviour, Payments.IPlatformPayments, PlatformConnector.IPlatformConnector, RemoteNotifications.IPlatformRemoteNotifications
    {
        /// <summary>
        /// Stored by the payments Initialize and read by BuyItem, RequestPricepoints and
        /// OnPricepointsReceived; it is null until Initialize has run.
        /// </summary>
        private Payments.IPaymentsConfig m_paymentsConfig;
        /// <summary>
        /// Empty until the "me" currency query or a price-point response fills it;
        /// RequestProductsData uses that emptiness to choose between the currency step and the
        /// price-point step.
        /// </summary>
        private string m_userCurrency;
        /// <summary>
        /// Set true only in OnPricepointsReceived after the whole response has been read;
        /// RequestPricepoints checks it after each server attempt to decide whether to stop.
        /// </summary>
        private bool m_pricepointsReceived;
        /// <summary>
        /// Copied from the connector config on every ConnectToPlatform call and then passed to
        /// FB.Init.
        /// </summary>
        public string m_configFacebookAppId;
        /// <summary>
        /// A non-empty value makes OnInitComplete log in with this token instead of showing the
        /// interactive login.
        /// </summary>
        public string m_configToken;

        /// <summary>
        /// Private so code outside the class cannot call new on it; the instance comes from
        /// AddComponent in Instance, as Unity requires for components.
        /// </summary>
        private FacebookPlatform()
        {
        }
        /// <summary>
        /// Reports billing as ready only when the SDK is both initialized and logged in, so
        /// PlatformConnector must have connected before payments are initialized; otherwise the
        /// result is false and a log line explains why.
        /// </summary>
        void Payments.IPlatformPayments.Initialize(Payments.IPaymentsConfig config)
        {
            m_paymentsConfig = config;
            if (!Facebook.Unity.FB.IsInitialized || !Facebook.Unity.FB.IsLoggedIn)
            {
                DalviVanLog.Log("Can't init payments without loging in (through PlatformConnector)");
            }
            Payments.OnBillingInitialized(Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn);
        }
        /// <summary>
        /// Nothing to set up here: notification tokens are built on demand from
        /// PlatformConnector.Id in GetNotificationToken.
        /// </summary>
        void RemoteNotifications.IPlatformRemoteNotifications.Initialize(RemoteNotifications.IRemoteNotificationsConfig config)
        {
        }
        /// <summary>
        /// Creates the component lazily on a new "PlatformSDK" GameObject and marks it
        /// DontDestroyOnLoad, so the pending SDK callbacks and the price-point coroutine keep
        /// running across scene loads.
        /// </summary>
        public static FacebookPlatform Instance
        {
            get
            {
                if(m_instance == null)
                {
                    m_instance = new GameObject("PlatformSDK").AddComponent<FacebookPlatform>();
                    DontDestroyOnLoad(m_instance.gameObject);
                }
                return m_instance;
            }
        }
        /// <summary>
        /// Becomes true only after the details query that ends a login returns, and false again in
        /// DisconnectFromPlatform; every social and Graph helper checks it.
        /// </summary>
        public bool IsConnected { get; private set; }
        /// <summary>
        /// Replaced on each successful login by OnLoginComplete or LogInWithAccessToken;
        /// DisconnectFromPlatform leaves it set, which is why the guards also test IsConnected.
        /// </summary>
        public AccessToken AccessToken { get; private set; }
        /// <summary>
        /// Scans the granted permission list of the current token one item at a time; with no token
        /// it returns false, which sends the callers down their permission-request path.
        /// </summary>
        private bool FindPermission(string permissionToCheck)
        {
            if (AccessToken == null)
                return false;
            foreach (string permission in AccessToken.Permissions)
            {
                if (permission == permissionToCheck)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the SDK share dialog and has no connection guard, unlike ShareLinkThroughApi. Each
        /// address becomes a Uri only when it is non-null, so a malformed string throws
        /// UriFormatException here before the dialog opens.
        /// </summary>
        public void ShareLink(FacebookDelegate<IShareResult> del, string linkAddress =null, string title = "", string description = "", string imageAddress = null)
        {
            FB.ShareLink(linkAddress != null ? new System.Uri(linkAddress) : null, title, description, imageAddress != null ? new System.Uri(imageAddress) : null, del);
        }
        /// <summary>
        /// Posts the fields directly to the Graph "me/feed" edge. When not connected the delegate
        /// receives null instead of a result, so callers must handle a null IGraphResult.
        /// </summary>
        public void ShareLinkThroughApi(FacebookDelegate<IGraphResult> del, string linkAddress = null, string title = "", string description = "", string caption = "", string message = "", string imageAddress = null)
        {
            if (AccessToken == null || !IsConnected)
            {
                if(del != null)
                  del(null);
                return;
            }
            var wwwForm = new WWWForm();
            wwwForm.AddField("link", linkAddress);
            wwwForm.AddField("name", title);
            wwwForm.AddField("description", description);
            wwwForm.AddField("caption", caption);
            wwwForm.AddField("message", message);
            wwwForm.AddField("picture", imageAddress);
            FB.API("me/feed", HttpMethod.POST, del, wwwForm);
        }
        /// <summary>
        /// Encodes the texture as PNG and posts it to "me/photos" with the caption as the message.
        /// If the token lacks publish_actions, it first asks for that permission and posts only if
        /// the new token has it; on any failure callback receives null.
        /// </summary>
        public void PostImageOnWall(string caption, Texture2D image, FacebookDelegate<IGraphResult> callback)
        {
            if (AccessToken == null || !IsConnected)
            {
                if (callback != null)
                    callback(null);
                return;
            }
            // EncodeToPNG needs a texture readable from script, and the encoding happens before
            // the permission check, so it runs even when the post is later abandoned.
            byte[] imageBytes = image.EncodeToPNG();
            var wwwForm = new WWWForm();
            wwwForm.AddField("message", caption);
            wwwForm.AddBinaryData("image", imageBytes, "InteractiveConsole.png");
            bool publish_actions_permission = FindPermission("publish_actions");
            if (!publish_actions_permission)
            {
                // The login result goes through OnLoginComplete, which replaces AccessToken and
                // calls its action only after the details query returns, or at once with (false,
                // null) on failure; the action below ignores both arguments and checks the new
                // token itself.
                FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" },
                        (FacebookDelegate<ILoginResult>)((result) =>
                        {
                            OnLoginComplete(result, (res, id) =>
                            {
                                // The permission is checked again on the token OnLoginComplete has
                                // just stored; if the user refused publish_actions, the flow stops
                                // here with a null result.
                                publish_actions_permission = FindPermission("publish_actions");
                                if (!publish_actions_permission)
                                {
                                    if (callback != null)
                                        callback(null);
                                    return;
                                }
                                FB.API("me/photos", HttpMethod.POST, callback, wwwForm);
                            });
                        }));
            }
            else
            {
                FB.API("me/photos", HttpMethod.POST, callback, wwwForm);
            }
        }
        #region App Requests
        /// <summary>
        /// One entry of the "me/apprequests" response. The constructor sets empty strings, an empty
        /// dictionary and the default DateTime, so fields missing from the response never leave
        /// these properties null, although Data values and fields copied by "as string" can still
        /// be null.
        /// </summary>
        public class RequestData
        {
            public RequestData()
            {
                Data = new Dictionary<string, string>();
                FromId = string.Empty;
                FromName = string.Empty;
                Id = string.Empty;
                CreatedTime = new DateTime();
            }
            public Dictionary<string, string> Data { get; set; }
            public string FromId { get; set; }
            public string FromName { get; set; }
            public string Id { get; set; }
            public DateTime CreatedTime { get; set; }
        }
        /// <summary>
        /// A null list means not connected or a null Graph result; a request that worked but found
        /// nothing gives an empty list.
        /// </summary>
        public delegate void GetAppRequestDelegate(List<string> toIds);
        /// <summary>
        /// OnAppRequest passes an empty list, never null, when the SDK result has no recipients.
        /// </summary>
        public delegate void SendAppRequestDelegate(string requestId, List<string> toIds);
        public delegate void GetAppRequestsWithDataDelegate(List<RequestData> requests);
        /// <summary>
        /// Chains GetAppRequests into DeleteAppRequests, so it reaches only the first page of up to
        /// 100 requests. When disconnected, GetAppRequests passes null, and DeleteAppRequests
        /// returns at its own guard before it touches the list.
        /// </summary>
        public void DeleteAllAppRequests()
        {
            GetAppRequests((List<string> requestIds) => {
                DeleteAppRequests(requestIds);
            });
        }
        /// <summary>
        /// Sends one Graph DELETE per id and ignores every result, so the caller gets no completion
        /// signal or error. The list must be non-null whenever a token exists and IsConnected is
        /// true.
        /// </summary>
        public void DeleteAppRequests(List<string> requestIds)
        {
            if (AccessToken == null || !IsConnected)
                return;
            for (int i = 0; i < requestIds.Count; ++i)
            {
                FB.API("/" + requestIds[i], HttpMethod.DELETE, (IGraphResult graphResult) =>
                {
                }, null);
            }
        }
        /// <summary>
        /// Fetches a single page of at most 100 requests; it follows no paging cursor, so later
        /// requests are not returned.
        /// </summary>
        public void GetAppRequests(GetAppRequestDelegate callback)
        {
            if (AccessToken == null || !IsConnected)
            {
                if (callback != null)
                    callback(null);
                return;
            }
            FB.API("/me/apprequests?limit=100", HttpMethod.GET, (IGraphResult graphResult) =>
            {
                OnGetAppRequests(graphResult, callback);
            }, null);
        }

        /// <summary>
        /// Builds a list of the request ids found at data[n].id; the result is parsed only when
        /// someone is waiting for it.
        /// </summary>
        private void OnGetAppRequests(IGraphResult result, GetAppRequestDelegate callback)
        {
            if(callback == null)
                return;
            //data[n].id
            if(result == null)
            {
                callback(null);
                return;
            }
            // The list exists before "data" is checked, so a response without "data" yields an
            // empty list, not null.
            List<string> requestIds = new List<string>();
            if (result.ResultDictionary.ContainsKey("data"))
            {
                List<object> data = result.ResultDictionary["data"] as List<object>;
                for(int i = 0; i < data.Count; ++i)
                {
                    Dictionary<string, object> dataEntry = data[i] as Dictionary<string, object>;
                    // Entries that are not JSON objects are skipped instead of ending the whole
                    // parse.
                    if (dataEntry == null)
                        continue;
                    if(dataEntry.ContainsKey("id"))
                    {
                        requestIds.Add(dataEntry["id"] as string);
                    }
                }
            }
            callback(requestIds);
        }
        /// <summary>
        /// Same 100-item single-page query as GetAppRequests, but each entry is turned into a full
        /// RequestData by OnGetAppRequestsWithData.
        /// </summary>
        public void GetAppRequestsWithData(GetAppRequestsWithDataDelegate callback)
        {
            if (AccessToken == null || !IsConnected)
            {
                if (callback != null)
                    callback(null);
                return;
            }

            FB.API("/me/apprequests?limit=100", HttpMethod.GET, (IGraphResult graphResult) =>
            {
                OnGetAppRequestsWithData(graphResult, callback);
            }, null);
        }
        /// <summary>
        /// Turns each request entry into a RequestData; entries that are not objects are skipped,
        /// and any missing field keeps its constructor default.
        /// </summary>
        void OnGetAppRequestsWithData(IGraphResult result, GetAppRequestsWithDataDelegate callback)
        {
            if (result == null || result.ResultDictionary == null)
            {
                callback(null);
                return;
            }
            List<RequestData> requests = new List<RequestData>();
            if (result.ResultDictionary.ContainsKey("data"))
            {
                List<object> data = result.ResultDictionary["data"] as List<object>;
                for (int i = 0; i < data.Count; ++i)
                {
                    Dictionary<string, object> dataEntry = data[i] as Dictionary<string, object>;
                    if (dataEntry == null)
                        continue;
                    RequestData req = new RequestData();
                    if(dataEntry.ContainsKey("data"))
                    {
                        // The request's "data" field holds a JSON string of its own, which
                        // MiniJSON parses into a dictionary. Its keys come from one parsed object,
                        // so the Add below never meets a duplicate, and any value that is not a
                        // string becomes null.
                        IDictionary<string, object> parsedData = Json.Deserialize(dataEntry["data"] as string) as IDictionary<string, object>;
                        Dictionary<string, string> requestData = new Dictionary<string, string>();
                        foreach(var x in parsedData)
                        {
                            requestData.Add(x.Key, x.Value as string);
                        }
                        req.Data = requestData;
                    }
                    if(dataEntry.ContainsKey("from"))
                    {
                        // The sender's "name" and "id" are read only when "from" is present;
                        // otherwise FromName and FromId stay empty strings.
                        Dictionary<string, object> from = dataEntry["from"] as Dictionary<string, object>;
                        if(from.ContainsKey("name"))
                        {
                            req.FromName = from["name"] as string;
                        }
                        if(from.ContainsKey("id"))
                        {
                            req.FromId = from["id"] as string;
                        }
                    }
                    if (dataEntry.ContainsKey("id"))
                    {
                        req.Id = dataEntry["id"] as string;
                    }
                    if (dataEntry.ContainsKey("created_time"))
                    {
                        // The created_time text is converted with DateTime.Parse, so a string it
                        // cannot read throws and no callback is made for the batch.
                        req.CreatedTime = DateTime.Parse(dataEntry["created_time"] as string);
                    }
                    requests.Add(req);
                }
            }
            callback(requests);
        }
        /// <summary>
        /// Sends a request through the SDK dialog. When the token lacks publish_actions it first
        /// asks for that permission, and if the permission is refused the callback gets a null id
        /// with an empty list.
        /// </summary>
        public void SendAppRequest(string title, string message, string objectId, List<string> to, string data, SendAppRequestDelegate callback)
        {
            if (AccessToken == null || !IsConnected)
            {
                // OnAppRequest returns at once on a null result, so this disconnected path ends
                // without calling callback.
                if (callback != null)
                    OnAppRequest(null, callback);
                return;
            }
            bool publish_actions_permission = FindPermission("publish_actions");
            if (!publish_actions_permission)
            {
                FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" },
                        (FacebookDelegate<ILoginResult>)((result) =>
                        {
                            OnLoginComplete(result, (res, id) =>
                            {
                                publish_actions_permission = FindPermission("publish_actions");
                                if (!publish_actions_permission)
                                {
                                    if (callback != null)
                                        callback(null, new List<string>());
                                    return;
                                }
                                // Runs only after the new token has been confirmed to hold
                                // publish_actions, and sends the same message, objectId,
                                // recipients, data and title as the direct call below.
                                FB.AppRequest(message, OGActionType.SEND, objectId, to, data, title, (FacebookDelegate<IAppRequestResult>)((appRequestResult) =>
                                {
                                    OnAppRequest(appRequestResult, callback);
                                }));
                            });
                        }));
            }
            else
            {
                FB.AppRequest(message, OGActionType.SEND, objectId, to, data, title, (FacebookDelegate<IAppRequestResult>)((result) =>
                {
                    OnAppRequest(result, callback);
                }));
            }
        }
        /// <summary>
        /// Posts to "me/apprequests" through the Graph API instead of the dialog; "to" goes as a
        /// single form field. When disconnected the method returns without calling callback.
        /// </summary>
        public void SendAppRequestThroughApi(string to, string message, string data, SendAppRequestDelegate callback)
        {
            if (AccessToken == null || !IsConnected)
            {                                
                return;
            }
            var wwwForm = new WWWForm();
            wwwForm.AddField("message", message);
            wwwForm.AddField("to", to);
            wwwForm.AddField("data", data);
            FB.API("me/apprequests", HttpMethod.POST, (result =>
            {
                OnAppRequestThroughAPI(result, callback);
            }), wwwForm);
        }
        /// <summary>
        /// Passes on the SDK's request id and a copy of the recipient list, or an empty list when
        /// To is null; a null callback or result stops here silently.
        /// </summary>
        private void OnAppRequest(IAppRequestResult result, SendAppRequestDelegate callback)
        {
            if (callback == null || result == null)
                return;
            if (result.To != null)
                callback(result.RequestID, new List<string>(result.To));
            else
                callback(result.RequestID, new List<string>());
        }
        /// <summary>
        /// Logs the raw response and calls back only when both "request" and "to" are present, so
        /// an error response ends without any callback.
        /// </summary>
        private void OnAppRequestThroughAPI(IGraphResult result, SendAppRequestDelegate callback)
        {
            if (callback == null || result == null)
                return;
            Debug.Log(result.RawResult);
            if (result != null && result.ResultDictionary != null && result.ResultDictionary.ContainsKey("request") && result.ResultDictionary.ContainsKey("to"))
                callback(result.ResultDictionary["request"].ToString(), (result.ResultDictionary["to"] as List<object>).ConvertAll(id => id as string));
        }
        #endregion

        #region Friends methods
        /// <summary>
        /// One page of a friends query. AfterPage and BeforePage hold the Graph paging cursors, and
        /// passing AfterPage back as offsetCursor fetches the following page.
        /// </summary>
        public class FriendsData
        {
            public FriendsData()
            {
            }
            public string AfterPage { get; set; }
            public string BeforePage { get; set; }
            public List<Friend> Friends { get; set; }
        }
        /// <summary>
        /// A friend's id, name and the URL of the 128x128 picture asked for in the query; any field
        /// absent from the response stays null.
        /// </summary>
        public class Friend
        {
            public Friend()
            {
            }
            public string Id { get; set; }
            public string Name { get; set; }
            public string PictureUrl { get; set; }

        }
        /// <summary>
        /// Receives null only from the disconnected or permission-refused paths; the parsers always
        /// return a FriendsData object.
        /// </summary>
        public delegate void GetFriendsListDelegate(FriendsData friends);
        /// <summary>
        /// Builds a paged query, for example offsetCursor "abc" and count 25 give
        /// "/me/friends?fields=id,picture.width(128).height(128),name,context&amp;after=abc&amp;limit=25".
        /// Without user_friends it first asks again for the three read permissions.
        /// </summary>
        public void GetFriendsList(string offsetCursor, int count, GetFriendsListDelegate callback)
        {
            if (AccessToken == null || !IsConnected)
            {
                if (callback != null)
                    callback(null);
                return;
            }
            string afterCursor = string.Empty;
            // A null or empty cursor leaves out the after parameter, so the first page is
            // returned.
            if (!string.IsNullOrEmpty(offsetCursor))
            {
                afterCursor = "&after=" + offsetCursor;
            }
            bool user_friend_permission = FindPermission("user_friends");
            if (!user_friend_permission)
            {
                FB.LogInWithReadPermissions(new List<string>() { "user_friends", "public_profile", "email" },
                        (FacebookDelegate<ILoginResult>)((result) =>
                        {
                            OnLoginComplete(result, (res, id) =>
                            {
                                user_friend_permission = FindPermission("user_friends");
                                // The new token is checked again after the login; if user_friends
                                // is still missing the callback gets null.
                                if (!user_friend_permission)
                                {
                                    if (callback != null)
                                        callback(null);
                                    return;
                                }
                                FB.API("/me/friends?fields=id,picture.width(128).height(128),name,context" + afterCursor + "&limit=" + count, HttpMethod.GET, (IGraphResult graphResult) =>
                                {
                                    OnGetFriendsList(graphResult, callback);
                                }, null);
                            });
                        }));
            }
            else
            {
                FB.API("/me/friends?fields=id,picture.width(128).height(128),name,context" + afterCursor + "&limit=" + count, HttpMethod.GET, (IGraphResult graphResult) =>
                {
                    OnGetFriendsList(graphResult, callback);
                }, null);
            }
        }
        /// <summary>
        /// Same flow as GetFriendsList but against the invitable_friends edge and without the
        /// context field; results go through OnGetInvitableFriendsList.
        /// </summary>
        public void GetInvitableFriendsList(string offsetCursor, int count, GetFriendsListDelegate callback)
        {
            if (AccessToken == null || !IsConnected)
            {
                if (callback != null)
                    callback(null);
                return;
            }
            string afterCursor = string.Empty;
            if (!string.IsNullOrEmpty(offsetCursor))
            {
                afterCursor = "&after=" + offsetCursor;
            }
            bool user_friend_permission = FindPermission("user_friends");
            if (!user_friend_permission)
            {
                FB.LogInWithReadPermissions(new List<string>() { "user_friends", "public_profile", "email" },
                        (FacebookDelegate<ILoginResult>)((result) =>
                        {
                            OnLoginComplete(result, (res, id) =>
                            {
                                user_friend_permission = FindPermission("user_friends");
                                if (!user_friend_permission)
                                {
                                    if (callback != null)
                                        callback(null);
                                    return;
                                }
                                FB.API("/me/invitable_friends?fields=id,picture.width(128).height(128),name" + afterCursor + "&limit=" + count, HttpMethod.GET, (IGraphResult graphResult) =>
                                {
                                    OnGetInvitableFriendsList(graphResult, callback);
                                }, null);
                            });
                        }));
            }
            else
            {
                FB.API("/me/invitable_friends?fields=id,picture.width(128).height(128),name" + afterCursor + "&limit=" + count, HttpMethod.GET, (IGraphResult graphResult) =>
                {
                    OnGetInvitableFriendsList(graphResult, callback);
                }, null);
            }
        }
        /// <summary>
        /// Always calls back with a FriendsData holding a non-null list; a null or empty response
        /// gives an empty Friends list with null cursors.
        /// </summary>
        private void OnGetFriendsList(IGraphResult result, GetFriendsListDelegate callback)
        {
            if (callback == null)
                return;
            var ret = new FriendsData();
            ret.Friends = new List<Friend>();
            if (result != null && result.ResultDictionary != null)
            {
                if (result.ResultDictionary.ContainsKey("paging"))
                {
                    // Paging cursors are copied only when "paging" contains "cursors"; a last page
                    // with no "after" leaves AfterPage null, which tells the caller there is
                    // nothing more to fetch.
                    Dictionary<string, object> paging = result.ResultDictionary["paging"] as Dictionary<string, object>;
                    if (paging.ContainsKey("cursors"))
                    {
                        Dictionary<string, object> cursors = paging["cursors"] as Dictionary<string, object>;
                        if (cursors.ContainsKey("before"))
                        {
                            ret.BeforePage = cursors["before"] as string;
                        }
                        if (cursors.ContainsKey("after"))
                        {
                            ret.AfterPage = cursors["after"] as string;
                        }
                    }
                }
                if (result.ResultDictionary.ContainsKey("data"))
                {
                    List<object> list = result.ResultDictionary["data"] as List<object>;
                    for (int i = 0; i < list.Count; ++i)
                    {
                        Dictionary<string, object> frd = list[i] as Dictionary<string, object>;
                        if (frd == null)
                            continue;
                        Friend friend = new Friend();
                        if (frd.ContainsKey("id"))
                        {
                            friend.Id = frd["id"] as string;
                        }
                        if (frd.ContainsKey("name"))
                        {
                            friend.Name = frd["name"] as string;
                        }
                        // The picture URL sits at picture.data.url; each level is checked for
                        // null, so a friend without a picture is still added, with a null
                        // PictureUrl.
                        if(frd.ContainsKey("picture"))
                        {
                            Dictionary<string, object> picture = frd["picture"] as Dictionary<string, object>;
                            if(picture != null && picture.ContainsKey("data"))
                            {
                                Dictionary<string, object> data = picture["data"] as Dictionary<string, object>;
                                if(data != null && data.ContainsKey("url"))
                                {
                                    friend.PictureUrl = data["url"] as string;
                                }
                            }
                        }
                        ret.Friends.Add(friend);                        
                    }
                }
            }
            callback(ret);
        }
        /// <summary>
        /// Parses the same shape as OnGetFriendsList: cursors from paging.cursors and id, name and
        /// picture.data.url for each entry.
        /// </summary>
        private void OnGetInvitableFriendsList(IGraphResult result, GetFriendsListDelegate callback)
        {
            if (callback == null)
                return;
            var ret = new FriendsData();
            ret.Friends = new List<Friend>();
            if (result != null && result.ResultDictionary != null)
            {
                if (result.ResultDictionary.ContainsKey("paging"))
                {
                    Dictionary<string, object> paging = result.ResultDictionary["paging"] as Dictionary<string, object>;
                    if (paging.ContainsKey("cursors"))
                    {
                        Dictionary<string, object> cursors = paging["cursors"] as Dictionary<string, object>;
                        if (cursors.ContainsKey("before"))
                        {
                            ret.BeforePage = cursors["before"] as string;
                        }
                        if (cursors.ContainsKey("after"))
                        {
                            ret.AfterPage = cursors["after"] as string;
                        }
                    }
                }
                if (result.ResultDictionary.ContainsKey("data"))
                {
                    List<object> list = result.ResultDictionary["data"] as List<object>;
                    for (int i = 0; i < list.Count; ++i)
                    {
                        Dictionary<string, object> frd = list[i] as Dictionary<string, object>;
                        if (frd == null)
                            continue;
                        Friend friend = new Friend();
                        if (frd.ContainsKey("id"))
                        {
                            friend.Id = frd["id"] as string;
                        }
                        if (frd.ContainsKey("name"))
                        {
                            friend.Name = frd["name"] as string;
                        }
                        if (frd.ContainsKey("picture"))
                        {
                            Dictionary<string, object> picture = frd["picture"] as Dictionary<string, object>;
                            if (picture != null && picture.ContainsKey("data"))
                            {
                                Dictionary<string, object> data = picture["data"] as Dictionary<string, object>;
                                if (data != null && data.ContainsKey("url"))
                                {
                                    friend.PictureUrl = data["url"] as string;
                                }
                            }
                        }
                        ret.Friends.Add(friend);
                    }
                }
            }
            callback(ret);
        }
        #endregion
        #region PlatformConnector
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static FacebookPlatform m_instance;
        /// <summary>
        /// Platform names for notification tokens. Only these three runtime platforms are listed,
        /// so on any other platform GetNotificationToken throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<RuntimePlatform, string> PLATFORM_NAME = new Dictionary<RuntimePlatform, string>
        {
            { RuntimePlatform.WebGLPlayer       , "webgl"           },
            { RuntimePlatform.WindowsWebPlayer  , "webplayer"       },
            { RuntimePlatform.OSXWebPlayer      , "webplayer"       }
        };

        /// <summary>
        /// A byte appended to the purchase payload in BuyItem; as with PLATFORM_NAME, any runtime
        /// platform missing from this table throws KeyNotFoundException there.
        /// </summary>
        private static readonly Dictionary<RuntimePlatform, byte> PLATFORM_ID = new Dictionary<RuntimePlatform, byte>
        {
            { RuntimePlatform.WebGLPlayer       , 0   },
            { RuntimePlatform.WindowsWebPlayer  , 1   },
            { RuntimePlatform.OSXWebPlayer      , 1   }
        };

        public PlatformConnector.ServicePlatform Platform { get { return PlatformConnector.ServicePlatform.Facebook; } }
        /// <summary>
        /// Stores the app id and token from the config and initializes the SDK only once; both
        /// branches continue in OnInitComplete, which starts the login and finally calls
        /// statusAction.
        /// </summary>
        public void ConnectToPlatform(PlatformConnector.PlatformConnectorConfig config, Action<bool, string> statusAction)
        {
            DalviVanLog.Log("Initializing Facebook SDK");
            m_configFacebookAppId = config.FacebookAppId;
            m_configToken = config.FacebookToken;
            if (!FB.IsInitialized)
            {
                InitDelegate initCallback = (() => OnInitComplete(statusAction));
                FB.Init(m_configFacebookAppId, true, true, true, false, true, null, "en_US", null, initCallback);
            }
            else
                OnInitComplete(statusAction);
        }
        /// <summary>
        /// Logs in without a dialog through three chained Graph calls: "/me?fields=id" to get the
        /// user id, "/me/permissions" to sort permissions, then the "me" details query. An error in
        /// either of the first two calls reports (false, null), and only the last one sets
        /// IsConnected.
        /// </summary>
        public void LogInWithAccessToken(string token, Action<bool, string> statusAction)
        {
            FB.API("/me?fields=id&access_token="+token, HttpMethod.GET, (IGraphResult graphResult) =>
            {
                if (!string.IsNullOrEmpty(graphResult.Error))
                {
                    statusAction(false, null);
                    return;
                }
                string facebookID = graphResult.ResultDictionary["id"] as string;
                FB.API("/me/permissions?access_token="+token,
                    HttpMethod.GET, (IGraphResult permResult) =>
                    {
                        if (!string.IsNullOrEmpty(permResult.Error))
                        {
                            statusAction(false, null);
                            return;
                        }
                        var grantedPermissions = new List<string>();
                        var declinedPermissions = new List<string>();
                        var permissions = permResult.ResultDictionary["data"] as List<object>;
                        // Each permission entry is sorted by its status: only "granted" goes into
                        // the granted list, and every other status counts as declined.
                        foreach (Dictionary<string, object> item in permissions)
                        {
                            if (item["status"] as string == "granted")
                                grantedPermissions.Add(item["permission"] as string);
                            else
                                declinedPermissions.Add(item["permission"] as string);
                        }
                        // The token is built with an expiry 60 days from now and the current time
                        // as its last refresh, with only the granted permissions, so
                        // FindPermission sees just those.
                        this.AccessToken = new AccessToken(token, facebookID, DateTime.Now.AddDays(60) , grantedPermissions, DateTime.Now);
                        // The token's JSON form gets the granted and declined lists added, is
                        // serialized again and is handed to an EditorFacebook instance's
                        // OnLoginComplete before the details query runs.
                        var resultDictionary = (IDictionary<string, object>)Json.Deserialize(this.AccessToken.ToJson());
                        resultDictionary.Add("granted_permissions", grantedPermissions);
                        resultDictionary.Add("declined_permissions", declinedPermissions);
                        IFacebookImplementation fbimpl = new Facebook.Unity.Editor.EditorFacebook();
                        fbimpl.OnLoginComplete(Json.Serialize(resultDictionary));
                        var queryParams = new Dictionary<string, string> { { "fields", "locale,name,email,picture.width(128).height(128)" } };
                        FB.API("me", HttpMethod.GET, (IGraphResult detailsResult) =>
                        {
                            this.OnDetailsReceived(detailsResult);
                            this.IsConnected = true;
                            statusAction(true, AccessToken.UserId);
                        }, queryParams);
                    }, null);
            }, null);
            
        }
        /// <summary>
        /// Logs out through the SDK and clears IsConnected; AccessToken keeps its last value.
        /// </summary>
        public void DisconnectFromPlatform()
        {
            FB.LogOut();
            IsConnected = false;
        }
        /// <summary>
        /// Always reports failure with a null token.
        /// </summary>
        public void GetAuthToken(Action<bool, string> statusAction)
        {
            statusAction(false, null);
        }
        /// <summary>
        /// With no configured token the user goes through the interactive read-permission login;
        /// otherwise LogInWithAccessToken uses m_configToken.
        /// </summary>
        private void OnInitComplete(Action<bool, string> statusAction)
        {
            DalviVanLog.Log("Facebook SDK initialized. Logging in");
            if (string.IsNullOrEmpty(m_configToken))
            {
                FB.LogInWithReadPermissions(new List<string>() { "user_friends", "public_profile", "email" },
                    (FacebookDelegate<ILoginResult>)((result) =>
                    {
                        OnLoginComplete(result, statusAction);
                    }));
            }
            else
            {
                LogInWithAccessToken(m_configToken, statusAction);
            }
        }
        /// <summary>
        /// Success needs a login that was not cancelled, no error and a token. The token is stored
        /// at once, but statusAction fires only after the details query returns, so callers that
        /// re-check permissions in their action see the new token.
        /// </summary>
        private void OnLoginComplete(ILoginResult result, Action<bool, string> statusAction)
        {
            DalviVanLog.Log("Login result: {0}", result);
            if (!result.Cancelled && string.IsNullOrEmpty(result.Error) && result.AccessToken != null)
            {
                AccessToken = result.AccessToken;
                DalviVanLog.Log("Requesting user's details");
                var queryParams = new Dictionary<string, string> { { "fields", "locale,name,email,picture.width(128).height(128)" } };
                FB.API("me", HttpMethod.GET, (IGraphResult detailsResult) =>
                {
                    this.OnDetailsReceived(detailsResult);
                    this.IsConnected = true;
                    statusAction(true, result.AccessToken.UserId);
                }, queryParams);
            }
            else
                statusAction(false, null);
        }
        /// <summary>
        /// Copies locale, name, email and picture URL into PlatformConnector's static fields. Keys
        /// missing from the response leave the earlier values in place.
        /// </summary>
        private void OnDetailsReceived(IGraphResult result)
        {
            if (result == null)
                return;
            if(result.ResultDictionary.ContainsKey("locale"))
            {
                PlatformConnector.FullLocale = (string)result.ResultDictionary["locale"];
                // The short locale is the first two characters of the full one, for example
                // "en_US" gives "en"; a locale shorter than two characters would throw.
                PlatformConnector.Locale = PlatformConnector.FullLocale.Substring(0, 2);
                DalviVanLog.Log("Received FB locale: {0}", PlatformConnector.Locale);
            }
            if(result.ResultDictionary.ContainsKey("name"))
            {
                PlatformConnector.FullName = (string)result.ResultDictionary["name"];
                DalviVanLog.Log("Received FB name: {0}", PlatformConnector.FullName);
            }
            if(result.ResultDictionary.ContainsKey("email"))
            {
                PlatformConnector.Email = (string)result.ResultDictionary["email"];
                DalviVanLog.Log("Received FB email: {0}", PlatformConnector.Email);
            }
            if (result.ResultDictionary.ContainsKey("picture"))
            {
                var dict = result.ResultDictionary["picture"] as Dictionary<string, object>;
                if (dict != null && dict.ContainsKey("data"))
                {
                    var pictureData = dict["data"] as Dictionary<string, object>;
                    if (pictureData != null && pictureData.ContainsKey("url"))
                        PlatformConnector.PictureURL = pictureData["url"] as string;
                }
                // Logs PictureURL even when no URL was found, in which case the earlier value is
                // printed.
                DalviVanLog.Log("Received FB picture: {0}", PlatformConnector.PictureURL);
            }
        }
        #endregion
        #region Payments
        /// <summary>
        /// Runs in two steps: while the currency is unknown it asks Graph for it, and
        /// OnCurrencyDataReceived calls this method again, which then starts the price-point
        /// coroutine.
        /// </summary>
        public void RequestProductsData()
        {
            if (string.IsNullOrEmpty(m_userCurrency))
                RequestUserCurrency();
            else
                StartCoroutine(RequestPricepoints());
        }
        /// <summary>
        /// Opens the canvas pay dialog for one unit and returns true at once; the real outcome
        /// arrives in OnPurchaseFinished. The product URL uses the first server, GameId, PlatformId
        /// and ProductId, and m_paymentsConfig must be set by Initialize first.
        /// </summary>
        public bool BuyItem(GameProduct product)
        {            
            DalviVanLog.Log("Initialized Facebook payment for {0}|{1}", product.PlatformId, product.ProductId);
            FacebookDelegate<IPayResult> callback = (result) => { OnPurchaseFinished(result, product.PlatformId); };
            // The payload joins the player id, "t", the current UTC total seconds, "p" and the
            // platform byte; for example player 42 at 1000 seconds on WebGL gives "42t1000p0".
            string payLoad = m_paymentsConfig.PlayerId + "t" + Utilities.TotalSeconds(DateTime.UtcNow).ToString() + "p"  + PLATFORM_ID[Application.platform];
            FB.Canvas.Pay(
                ServerRequests.TosterServers[0] + "/api/product/" + m_paymentsConfig.GameId + "/" + product.PlatformId + "/" + product.ProductId, "purchaseitem", 1, null, null, payLoad, null, null, callback);
            return true;
        }
        /// <summary>
        /// Does nothing; OnPurchaseFinished reports consumption itself when the status is
        /// "completed".
        /// </summary>
        public void ConsumeTransaction(Transaction transaction)
        {
            return;
        }
        private void RequestUserCurrency()
        {
            DalviVanLog.Log("Requesting local currency details");
            var queryParams = new Dictionary<string, string> { { "fields", "currency" } };
            // The reply goes to OnCurrencyDataReceived, which reads currency.user_currency.
            FB.API("me", HttpMethod.GET, OnCurrencyDataReceived, queryParams);
        }
        /// <summary>
        /// Tries each server in order, for example
        /// "&lt;server&gt;/api/pricepoints/&lt;GameId&gt;/&lt;currency&gt;", waiting for each
        /// request to finish. It reports success at the first server whose response parses, and
        /// failure only after every server has been tried.
        /// </summary>
        private IEnumerator RequestPricepoints()
        {
            string endpoint = "/api/pricepoints/" + m_paymentsConfig.GameId + "/" + m_userCurrency;
            foreach (var toster in ServerRequests.TosterServers)
            {
                yield return StartCoroutine(ServerRequests.HttpAsyncRequest(toster + endpoint, OnPricepointsReceived));
                if(m_pricepointsReceived)
                {
                    Payments.OnProductsDataReceived(true);
                    yield break;
                }
            }
            DalviVanLog.Log("Failed to receive pricepoints from any toster");
            Payments.OnProductsDataReceived(false);
        }
        /// <summary>
        /// Expects JSON with a "currency" string and a "pricepoints" object mapping platform ids to
        /// numbers. An empty response or any parsing exception leaves the flag false, so
        /// RequestPricepoints moves on to the next server.
        /// </summary>
        private void OnPricepointsReceived(string result)
        {
            if (string.IsNullOrEmpty(result))
                return;
            try
            {
                var data = JsonConvert.DeserializeObject<Dictionary<string, object>>(result);
                // The currency in the response replaces the one Graph returned, so prices are set
                // in the server's currency.
                m_userCurrency = (string)data["currency"];
                // Newtonsoft deserializes the nested object as a JObject, which can be cast to
                // IDictionary<string, JToken>; each JToken value is then converted to double and
                // then to decimal.
                var pricepoints = (IDictionary<string, JToken>)data["pricepoints"];
                foreach (var p in pricepoints)
                {
                    // Every product whose PlatformId matches the key gets the price, so two
                    // products with the same PlatformId both receive it; products with no matching
                    // key keep their old price.
                    foreach (var pr in m_paymentsConfig.ProductsList.Values)
                    {
                        if (p.Key == pr.PlatformId)
                            pr.SetPrice(m_userCurrency, (decimal)(double)p.Value);
                    }
                }
                m_pricepointsReceived = true;
            }
            catch(Exception e)
            {
                DalviVanLog.Log("Failed to read pricepoints list. ERROR: " + e);
            }
        }
        /// <summary>
        /// An error, a cancellation or a missing "status" counts as failure. "completed" reports
        /// success and consumption, "initiated" reports success only, and any other status fails.
        /// </summary>
        private void OnPurchaseFinished(IPayResult result, string platformId)
        {
            if(!string.IsNullOrEmpty(result.Error) || result.Cancelled || !result.ResultDictionary.ContainsKey("status"))
            {
                DalviVanLog.Log("Failed to process payment for: {0}", platformId);
                Payments.OnPurchaseFailed();
                return;
            }
            string status = (string)result.ResultDictionary["status"];
            DalviVanLog.Log("Payment for {0} processed with status {1}", platformId, status);
            switch(status)
            {
                case "completed":
                    Payments.OnPurchaseSucceeded(null);
                    Payments.OnPurchaseConsumed(platformId);
                    break;
                case "initiated":
                    Payments.OnPurchaseSucceeded(null);
                    break;
                default:
                    Payments.OnPurchaseFailed();
                    break;
            }
        }
        /// <summary>
        /// A null, failed or cancelled result reports that no product data was received. Otherwise
        /// the currency is stored and RequestProductsData runs again, this time taking the
        /// price-point branch.
        /// </summary>
        private void OnCurrencyDataReceived(IGraphResult result)
        {
            if(result == null || !string.IsNullOrEmpty(result.Error) || result.Cancelled)
            {
                DalviVanLog.Log(result != null? "Currency result invalid: " + result : "Currency result empty");
                Payments.OnProductsDataReceived(false);
                return;
            }
            DalviVanLog.Log("Currency result: {0}", result);
            var data = result.ResultDictionary["currency"] as Dictionary<string, object>;
            m_userCurrency = (string)data["user_currency"];
            RequestProductsData();
        }
        #endregion
        #region PushNotifications
        /// <summary>
        /// Passes null when PlatformConnector is not connected. Otherwise DeviceId is the first six
        /// characters of PlatformConnector.Id, which must therefore be at least six long, and Token
        /// holds the UTF-8 bytes of the whole Id.
        /// </summary>
        public void GetNotificationToken(Action<NotificationToken> tokenReceived)
        {
            NotificationToken nt = null;
            if (PlatformConnector.Connected)
            {
                nt = new NotificationToken()
                {
                    DeviceId = PlatformConnector.Id.Substring(0, 6),
                    Platform = PLATFORM_NAME[Application.platform],
                    Token = Encoding.UTF8.GetBytes(PlatformConnector.Id)
                };
            }
            tokenReceived(nt);
        }
        /// <summary>
        /// Returns PlatformConnector.Id directly, the same value GetNotificationToken encodes as
        /// the token bytes.
        /// </summary>
        public string GetStoredRawToken()
        {
            return PlatformConnector.Id;
        }
        #endregion
    }
}
