// Stand-in for the Facebook SDK's access token (Facebook.Unity.AccessToken).
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = new List<string>(permissions ?? new string[0]);
            LastRefresh = lastRefresh;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public DateTime? LastRefresh { get; private set; }

        public string ToJson()
        {
            return MiniJSON.Json.Serialize(new Dictionary<string, object>
            {
                { "access_token", TokenString },
                { "user_id", UserId },
                { "expiration_timestamp", new DateTimeOffset(ExpirationTime.ToUniversalTime()).ToUnixTimeSeconds().ToString() },
                { "permissions", string.Join(",", Permissions) },
                { "last_refresh", LastRefresh.HasValue ? new DateTimeOffset(LastRefresh.Value.ToUniversalTime()).ToUnixTimeSeconds().ToString() : null }
            });
        }
    }
}
