// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): initialization, log-in and log-out
// of the user FacebookBackend holds, the Graph API, app requests, sharing and canvas payments.
// Callbacks run at once. Canvas payments never pay.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }
        public static string AppId { get; private set; }

        public static void Init(string appId, bool cookie = true, bool logging = true, bool status = true, bool xfbml = false, bool frictionlessRequests = true,
            string authResponse = null, string javascriptSDKLocale = "en_US", HideUnityDelegate onHideUnity = null, InitDelegate onInitComplete = null)
        {
            AppId = appId;
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        /// <summary>
        /// Signs in FacebookBackend.Me with the permissions asked for now and before; cancelled
        /// when there is no user.
        /// </summary>
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result result;
            FacebookUser me = FacebookBackend.Me;
            if (!IsInitialized)
                result = new Result(null, "FB.Init has not been called");
            else if (me == null)
                result = new Result(new Dictionary<string, object> { { "cancelled", true } }, null, true);
            else
            {
                var granted = new List<string>(permissions ?? new string[0]);
                if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.UserId == me.Id)
                    granted = granted.Union(AccessToken.CurrentAccessToken.Permissions).ToList();
                SetToken(new AccessToken(FacebookBackend.Token(me), me.Id, DateTime.UtcNow.AddDays(60), granted, DateTime.UtcNow));
                result = new Result(new Dictionary<string, object> { { "access_token", AccessToken.CurrentAccessToken.TokenString }, { "user_id", me.Id },
                    { "granted_permissions", granted.Cast<object>().ToList() } }) { AccessToken = AccessToken.CurrentAccessToken };
            }
            if (callback != null)
                callback(result);
        }

        internal static void SetToken(AccessToken token)
        {
            AccessToken.CurrentAccessToken = token;
            IsLoggedIn = token != null;
        }

        public static void LogOut()
        {
            SetToken(null);
        }

        /// <summary>
        /// formData is the call's fields: a Dictionary of strings or a WWWForm. One overload only,
        /// so that calls with null are not ambiguous.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, object formData = null)
        {
            Result result = FacebookBackend.Graph(query, method, Fields(formData));
            if (callback != null)
                callback(result);
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Result result;
            var ids = new List<string>(to ?? new string[0]);
            if (!IsLoggedIn || FacebookBackend.Me == null)
                result = new Result(null, "Not logged in");
            else if (ids.Count == 0)
                result = new Result(new Dictionary<string, object> { { "cancelled", true } }, null, true);
            else
            {
                var sent = FacebookBackend.Send(ids, message, objectId, data);
                var sentTo = sent.Select(r => r.ToId).ToList();
                result = sent.Count == 0 ? new Result(null, "No valid recipients")
                    : new Result(new Dictionary<string, object> { { "request", sent[0].Id }, { "to", string.Join(",", sentTo) } }) { RequestID = sent[0].Id, To = sentTo };
            }
            if (callback != null)
                callback(result);
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Result result;
            if (!IsLoggedIn || FacebookBackend.Me == null)
                result = new Result(null, "Not logged in");
            else
            {
                string id = FacebookBackend.Post("share", new Dictionary<string, string> { { "link", contentURL != null ? contentURL.ToString() : null }, { "name", contentTitle },
                    { "description", contentDescription }, { "picture", photoURL != null ? photoURL.ToString() : null } });
                result = new Result(new Dictionary<string, object> { { "id", id } }) { PostId = id };
            }
            if (callback != null)
                callback(result);
        }

        public static class Canvas
        {
            /// <summary>A payment dialog that never takes a payment: it always answers unpaid.</summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                if (callback != null)
                    callback(new Result(new Dictionary<string, object> { { "error_code", 1383010 } }, "Payment not completed"));
            }
        }

        static Dictionary<string, string> Fields(object form)
        {
            var fields = new Dictionary<string, string>();
            if (form is IDictionary<string, string>)
            {
                foreach (var pair in (IDictionary<string, string>)form)
                    fields[pair.Key] = pair.Value;
                return fields;
            }
            // A WWWForm: its url-encoded body (Unity's WWWForm.data); a multipart body keeps no fields.
            PropertyInfo data = form != null ? form.GetType().GetProperty("data") : null;
            byte[] bytes = data != null ? data.GetValue(form) as byte[] : null;
            if (bytes != null)
                foreach (string pair in Encoding.UTF8.GetString(bytes).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0 && !pair.StartsWith("--"))
                        fields[Uri.UnescapeDataString(pair.Substring(0, eq).Replace('+', ' '))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
            return fields;
        }
    }
}
