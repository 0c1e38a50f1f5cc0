// Stand-in for Facebook's side of the Facebook SDK: the signed-in user, friends, invitable friends
// and app requests its starter gives it, the Graph API paths the game calls, the requests the game
// sends (kept for the friend they go to), and a picture host on 127.0.0.1 (Start).
using System;
using System.Collections.Generic;
using System.Linq;
using StandInServers;

namespace Facebook.Unity
{
    public class FacebookUser
    {
        public string Id, Name, Email, Locale = "en_US";
        /// <summary>When null, the picture host's URL for the user.</summary>
        public string PictureUrl;
    }

    public class FacebookRequest
    {
        public string Id, FromId, FromName, ToId, Message, ObjectId, Data;
        public DateTime CreatedTime = DateTime.UtcNow;
    }

    public static class FacebookBackend
    {
        /// <summary>The user who signs in; null makes every log-in cancelled.</summary>
        public static FacebookUser Me;
        public static readonly List<FacebookUser> Friends = new List<FacebookUser>();
        public static readonly List<FacebookUser> InvitableFriends = new List<FacebookUser>();
        /// <summary>App requests to anyone: the ones to Me are the game's to read and delete.</summary>
        public static readonly List<FacebookRequest> Requests = new List<FacebookRequest>();
        /// <summary>Posts, photos and shared links, as their fields.</summary>
        public static readonly List<Dictionary<string, string>> Posts = new List<Dictionary<string, string>>();
        /// <summary>Picture bytes by user id, served by the picture host.</summary>
        public static readonly Dictionary<string, byte[]> Pictures = new Dictionary<string, byte[]>();
        public static string Currency = "USD";

        static readonly PictureHost s_host = new PictureHost();
        static int s_ids;

        /// <summary>Starts the picture host and returns its base URL; a user's picture is at
        /// {base}{id}/picture.</summary>
        public static string Start()
        {
            return s_host.Start();
        }

        public static void Reset()
        {
            Me = null;
            Friends.Clear();
            InvitableFriends.Clear();
            Requests.Clear();
            Posts.Clear();
            lock (Pictures)
                Pictures.Clear();
            FB.LogOut();
        }

        public static string Token(FacebookUser user)
        {
            return "token-" + user.Id;
        }

        internal static string NewId()
        {
            return (++s_ids + 1000).ToString();
        }

        static string PictureOf(FacebookUser user)
        {
            return user.PictureUrl ?? (s_host.BaseUrl != null ? s_host.BaseUrl + user.Id + "/picture" : null);
        }

        static Dictionary<string, object> Picture(FacebookUser user)
        {
            return new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", PictureOf(user) } } } };
        }

        static Result Error(string message)
        {
            return new Result(null, message);
        }

        /// <summary>Answers a Graph API call of the signed-in user (or of the access_token given).</summary>
        internal static Result Graph(string query, HttpMethod method, Dictionary<string, string> form)
        {
            int q = query.IndexOf('?');
            string path = (q < 0 ? query : query.Substring(0, q)).Trim('/');
            var args = new Dictionary<string, string>(form);
            if (q >= 0)
                foreach (string pair in query.Substring(q + 1).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0)
                        args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            string token;
            bool tokenOk = args.TryGetValue("access_token", out token) ? Me != null && token == Token(Me) : FB.IsLoggedIn && Me != null;
            if (!tokenOk)
                return Error("Invalid OAuth access token");
            string fields;
            args.TryGetValue("fields", out fields);
            var result = new Dictionary<string, object>();
            switch (method + " " + path)
            {
                case "GET me":
                    foreach (string field in (fields ?? "id,name").Split(','))
                    {
                        string f = field.Split('.')[0];
                        object value = f == "id" ? Me.Id : f == "name" ? Me.Name : f == "locale" ? Me.Locale : f == "email" ? Me.Email
                            : f == "picture" ? (object)Picture(Me) : f == "currency" ? new Dictionary<string, object> { { "user_currency", Currency } } : null;
                        if (value != null)
                            result[f] = value;
                    }
                    return new Result(result);
                case "GET me/permissions":
                    var granted = AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.Permissions : new[] { "public_profile", "user_friends", "email" };
                    result["data"] = granted.Select(p => (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList();
                    return new Result(result);
                case "GET me/friends":
                case "GET me/invitable_friends":
                    var list = path == "me/friends" ? Friends : InvitableFriends;
                    int after, limit;
                    int.TryParse(args.ContainsKey("after") ? args["after"] : "0", out after);
                    if (!int.TryParse(args.ContainsKey("limit") ? args["limit"] : "25", out limit))
                        limit = 25;
                    var page = list.Skip(after).Take(limit).ToList();
                    result["data"] = page.Select(u => (object)new Dictionary<string, object> { { "id", u.Id }, { "name", u.Name }, { "picture", Picture(u) } }).ToList();
                    var cursors = new Dictionary<string, object> { { "before", after.ToString() } };
                    if (after + page.Count < list.Count)
                        cursors["after"] = (after + page.Count).ToString();
                    result["paging"] = new Dictionary<string, object> { { "cursors", cursors } };
                    return new Result(result);
                case "GET me/apprequests":
                    result["data"] = Requests.Where(r => r.ToId == Me.Id).Select(r =>
                    {
                        var d = new Dictionary<string, object> { { "id", r.Id }, { "message", r.Message }, { "created_time", r.CreatedTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssK") },
                            { "from", new Dictionary<string, object> { { "id", r.FromId }, { "name", r.FromName } } } };
                        if (r.Data != null)
                            d["data"] = r.Data;
                        return (object)d;
                    }).ToList();
                    return new Result(result);
                case "POST me/apprequests":
                    string to;
                    args.TryGetValue("to", out to);
                    var sent = Send((to ?? string.Empty).Split(','), args.ContainsKey("message") ? args["message"] : null, null, args.ContainsKey("data") ? args["data"] : null);
                    if (sent.Count == 0)
                        return Error("No valid recipients");
                    result["request"] = sent[0].Id;
                    result["to"] = sent.Select(r => (object)r.ToId).ToList();
                    return new Result(result);
                case "POST me/feed":
                case "POST me/photos":
                    return new Result(new Dictionary<string, object> { { "id", Post(path, args) } });
            }
            if (method == HttpMethod.DELETE && Requests.RemoveAll(r => r.Id == path && r.ToId == Me.Id) > 0)
                return new Result(new Dictionary<string, object> { { "success", true } });
            return Error("Unsupported request: " + method + " " + path);
        }

        /// <summary>Keeps a request from Me for each friend or invitable friend among the ids.</summary>
        internal static List<FacebookRequest> Send(IEnumerable<string> to, string message, string objectId, string data)
        {
            var sent = new List<FacebookRequest>();
            foreach (string id in to.Distinct())
                if (Friends.Any(u => u.Id == id) || InvitableFriends.Any(u => u.Id == id))
                {
                    var request = new FacebookRequest { Id = NewId(), FromId = Me.Id, FromName = Me.Name, ToId = id, Message = message, ObjectId = objectId, Data = data };
                    Requests.Add(request);
                    sent.Add(request);
                }
            return sent;
        }

        internal static string Post(string path, Dictionary<string, string> fields)
        {
            var post = new Dictionary<string, string>(fields);
            post["id"] = Me.Id + "_" + NewId();
            post["path"] = path;
            Posts.Add(post);
            return post["id"];
        }

        class PictureHost : LocalHttpServer
        {
            protected override Response Handle(Request request)
            {
                string[] parts = request.Path.Split('/');
                byte[] bytes = null;
                lock (Pictures)
                    if (parts.Length == 2 && parts[1] == "picture")
                        Pictures.TryGetValue(parts[0], out bytes);
                return bytes != null ? new Response { Body = bytes } : Text("No picture", 404);
            }
        }
    }
}
