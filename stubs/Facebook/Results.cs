// Stand-in for the Facebook SDK's delegates, result interfaces and enums (Facebook.Unity).
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Declares the Facebook SDK's callback delegates, enums and result interfaces, with one
    /// internal class serving as every kind of result, and an editor implementation that reads a
    /// login message's JSON and passes the resulting access token to FB.SetToken.
    /// </summary>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod { GET, POST, DELETE }
    public enum OGActionType { SEND, ASKFOR, TURN }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult { }
    public interface IPayResult : IResult { }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    /// <summary>
    /// One result class for every kind of call.
    /// </summary>
    internal class Result : IGraphResult, IPayResult, ILoginResult, IShareResult, IAppRequestResult
    {
        public Result(IDictionary<string, object> dictionary, string error = null, bool cancelled = false)
        {
            ResultDictionary = dictionary ?? new Dictionary<string, object>();
            Error = error;
            Cancelled = cancelled;
            RawResult = error ?? MiniJSON.Json.Serialize(ResultDictionary);
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public AccessToken AccessToken { get; set; }
        public string PostId { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }

        public override string ToString()
        {
            return RawResult;
        }
    }

    /// <summary>
    /// The SDK's implementation interface, through which a login message sets the access token.
    /// </summary>
    public interface IFacebookImplementation
    {
        void OnLoginComplete(string message);
    }

    public static class FacebookSettings
    {
        /// <summary>The app id set in the editor; the starter may change it.</summary>
        public static string AppId { get; set; } = "0";
    }
}

namespace Facebook.Unity.Editor
{
    public class EditorFacebook : IFacebookImplementation
    {
        /// <summary>
        /// Takes a login message (access_token, user_id, granted_permissions, expiration_timestamp)
        /// as the current access token and logs in.
        /// </summary>
        public void OnLoginComplete(string message)
        {
            var d = MiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
            if (d == null || !d.ContainsKey("access_token") || !d.ContainsKey("user_id"))
                return;
            var permissions = new List<string>();
            if (d.ContainsKey("granted_permissions") && d["granted_permissions"] is List<object>)
                foreach (object p in (List<object>)d["granted_permissions"])
                    permissions.Add(p as string);
            long expires;
            long.TryParse(d.ContainsKey("expiration_timestamp") ? d["expiration_timestamp"].ToString() : "0", out expires);
            FB.SetToken(new AccessToken(d["access_token"] as string, d["user_id"] as string, System.DateTimeOffset.FromUnixTimeSeconds(expires).UtcDateTime, permissions, System.DateTime.UtcNow));
        }
    }
}
