/*
 * Discovers the game's servers at start-up and offers two small HTTP helpers. Initialize starts a
 * coroutine on the config's OwnerBehaviour that downloads tosters.txt from MainServerUrl, retrying
 * up to five times three seconds apart. It then asks each listed toster in order for the gateway,
 * toster and chat server lists of this game, platform and build. The first toster whose answer
 * fills all three lists sets the static properties and Initialized. InitializationError reports
 * failed attempts with their attempt number, with a null message for an attempt that will be
 * retried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using UnityEngine;

namespace CyriVio.MultiplatformSDK
{
    public static class ServerRequests
    {
        public interface IServerRequestsConfig
        {
            string MainServerUrl { get; }
            MonoBehaviour OwnerBehaviour { get; }
            string GameId { get; }
            string Platform { get; }
            string BuildVersion { get; }
        }

        /// <summary>
        /// Host name or URL plus port; instances come only from FromString, which returns null for
        /// text with no port and no known scheme.
        /// </summary>
        public class HostInfo
        {
            private HostInfo()
            {
            }

            public string Host { get; set; }
            public int Port { get; set; }

            public string HostAndPort
            {
                get
                {
                    return this.Host + ":" + this.Port;
                }
            }

            public static HostInfo FromString(string url)
            {
                string[] urlParts = url.Trim().Split(new [] {':'}, StringSplitOptions.RemoveEmptyEntries);
                if (urlParts.Length < 2)
                {
                    return null;
                }

                if (urlParts[0].Equals("ws", StringComparison.OrdinalIgnoreCase) ||
                    urlParts[0].Equals("wss", StringComparison.OrdinalIgnoreCase) ||
                    urlParts[0].Equals("http", StringComparison.OrdinalIgnoreCase) ||
                    urlParts[0].Equals("https", StringComparison.OrdinalIgnoreCase))
                {
                    // Without an explicit port the scheme's default one is taken: 443 for https
                    // and wss, 80 for http and ws.
                    bool secure = urlParts[0].Equals("https", StringComparison.OrdinalIgnoreCase) ||
                        urlParts[0].Equals("wss", StringComparison.OrdinalIgnoreCase);
                    urlParts[0] = (urlParts[0] + ":" + urlParts[1]).TrimEnd('/');
                    urlParts[1] = urlParts.Length > 2 ? urlParts[2] : (secure ? "443" : "80");
                    if (urlParts[1].EndsWith("/"))
                    {
                        urlParts[1] = urlParts[1].Remove(urlParts[1].Length - 1);
                    }
                }
                int port = 0;
                // A port that is not a number leaves port at 0 rather than failing.
                Int32.TryParse(urlParts[1], out port);

                return new HostInfo()
                {
                    Host = urlParts[0],
                    Port = port
                };
            }

            public override string ToString()
            {
                return HostAndPort;
            }
        }

        public class ChatServerInfo
        {
            public ChatServerInfo()
            {
            }

            public HostInfo Host { get; private set; }
            public string Domain { get; private set; }
            public string MucHost { get; private set; }

            /// <summary>
            /// Expects "host:port|domain|muc host", e.g.
            /// "chat.example:5222|example|conference.example". Fewer than three parts returns null;
            /// an unparsable host still yields an object whose Host is null.
            /// </summary>
            public static ChatServerInfo FromString(string info)
            {
                string[] infoParts = info.Trim().Split(new [] {'|'}, StringSplitOptions.RemoveEmptyEntries);
                if (infoParts.Length < 3)
                {
                    DalviVanLog.Log("Invalid chat server info obtained");
                    return null;
                }

                return new ChatServerInfo()
                {
                    Host = HostInfo.FromString(infoParts[0].Trim()),
                    Domain = infoParts[1].Trim(),
                    MucHost = infoParts[2].Trim(),
                };
            }

            public override string ToString()
            {
                return "Host: " + Host + " Domain: " + Domain + " MucHost: " + MucHost;
            }
        }

        /// <summary>
        /// Milliseconds, used as HttpWebRequest.Timeout.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 5000;
        /// <summary>
        /// Attempts at downloading tosters.txt before giving up.
        /// </summary>
        private const int SERVER_LIST_RETRIES = 5;

        private static IServerRequestsConfig m_config;

        /// <summary>
        /// Arguments are an error message, null for an attempt that will be retried, and the
        /// 1-based attempt number.
        /// </summary>
        public static event Action<string, int> InitializationError;

        public static List<HostInfo> GatewayHosts { get; private set; }
        public static List<HostInfo> TosterServers { get; private set; }
        public static List<ChatServerInfo> ChatServers { get; private set; }

        /// <summary>
        /// Becomes true only after a toster returned non-empty gateway, toster and chat lists.
        /// </summary>
        public static bool Initialized { get; private set; }

        public static void Initialize(IServerRequestsConfig config)
        {
            // Calls after discovery succeeded do nothing; otherwise the config is stored for the
            // coroutines, which build every URL from it.
            if (!Initialized)
            {
                m_config = config;
                m_config.OwnerBehaviour.StartCoroutine(GetServersLists());
            }
        }

        /// <summary>
        /// make a http sync request.
        /// </summary>
        public static bool HttpSyncRequest(string URL, string header, string body, out string response, string method = "POST")
        {
            // Stays empty on every failure path; the return value says whether response holds a
            // body.
            response = string.Empty;
            DalviVanLog.Log("URL: " + URL);

            // Blocking request over HTTP/1.0 without keep-alive; header, if given, must be one
            // "Name: value" line as WebHeaderCollection.Add(string) expects.
            var webrequest = (HttpWebRequest)WebRequest.Create(URL);
            webrequest.Timeout = DEFAULT_TIMEOUT;
            webrequest.Method = method;
            webrequest.KeepAlive = false;
            webrequest.ProtocolVersion = HttpVersion.Version10;
            webrequest.ContentType = "application/json";

            if (!string.IsNullOrEmpty(header))
            {
                webrequest.Headers.Add(header);
            }

            try
            {
                //write the data to be posted to the body
                if (method == "POST")
                {
                    // Only POST sends a body; for any other method body is ignored.
                    byte[] sentData = System.Text.Encoding.UTF8.GetBytes(body);

                    webrequest.ContentLength = sentData.Length;

                    using (var stream = webrequest.GetRequestStream())
                    {
                        stream.Write(sentData, 0, sentData.Length);
                        stream.Close();
                    }
                }

                var responseString = string.Empty;
                var statusCode = HttpStatusCode.OK;

                //getting the response.
                using (WebResponse httpResponse = webrequest.GetResponse())
                {
                    statusCode = ((HttpWebResponse)httpResponse).StatusCode;
                    // Only 200 counts as success; GetResponse already throws WebException for
                    // error statuses, and the catch below turns that into false.
                    if (!statusCode.Equals(HttpStatusCode.OK))
                    {
                        DalviVanLog.Log("Error on HttpRequest response: " + statusCode);
                        return false;
                    }

                    using (Stream responseStream = httpResponse.GetResponseStream())
                    using (var reader = new StreamReader(responseStream))
                    {
                        responseString = reader.ReadToEnd();
                    }
                }

                DalviVanLog.Log("HttpRequest response:" + statusCode);
                response = responseString;
                return true;
            }
            catch (Exception ex)
            {
                // Timeouts, connection errors, error statuses and a null POST body all end here
                // with an empty response.
                DalviVanLog.Log("Error on HttpRequest:" + ex);
                return false;
            }
        }

        /// <summary>
        /// A coroutine, so it must be run through StartCoroutine; the callback gets the body text,
        /// or null if the request reported an error.
        /// </summary>
        public static IEnumerator HttpAsyncRequest(string url, Action<string> callback)
        {
            using (WWW request = new WWW(url))
            {
                yield return request;
                if (!string.IsNullOrEmpty(request.error))
                {
                    DalviVanLog.Log("Failed request to {0} with error: {1}", url, request.error);
                    callback(null);
                } else
                {
                    DalviVanLog.Log("Request to {0} returned: {1}", url, request.text);
                    callback(request.text);
                }
            }
        }

        private static IEnumerator GetServersLists()
        {
            // Plain concatenation, so MainServerUrl needs its trailing slash.
            string tostersUrl = m_config.MainServerUrl + "tosters.txt";
            int currTry = 0;
            while (currTry < SERVER_LIST_RETRIES)
            {
                using (WWW tostersWWW = new WWW(tostersUrl))
                {
                    yield return tostersWWW;
                    if (string.IsNullOrEmpty(tostersWWW.error))
                    {
                        DalviVanLog.Log(tostersWWW.text);
                        // One toster host per line; blank lines are dropped.
                        string[] tostersHosts = tostersWWW.text.Trim().Split(new [] {'\n'}, StringSplitOptions.RemoveEmptyEntries);

                        // Waits for every toster query to finish before Initialized is checked.
                        yield return m_config.OwnerBehaviour.StartCoroutine(GetVersionSpecificServers(tostersHosts));

                        if (!Initialized)
                        {
                            DalviVanLog.Log("Tosters error: didn't get any gateway from all tosters");
                            if (InitializationError != null)
                            {
                                InitializationError("Unable to fetch gateway details.", currTry + 1);
                            }
                        }
                        // A downloaded tosters.txt ends the loop even when no toster answered;
                        // only download failures are retried.
                        break;
                    }
                    // On the fifth failed download (currTry 4) the CDN error is reported and the
                    // loop stops; earlier failures report a null message and wait three seconds.
                    if (currTry + 1 == SERVER_LIST_RETRIES)
                    {
                        DalviVanLog.Log(tostersWWW.error);
                        if (InitializationError != null)
                        {
                            InitializationError("Unable to fetch server details from CDN", currTry + 1);
                        }
                        break;
                    }
                    if (InitializationError != null)
                    {
                        InitializationError(null, currTry + 1);
                    }
                    yield return new WaitForSeconds(3);
                }
                currTry++;
            }

        }

        /// <summary>
        /// Asks each toster in turn and stops at the first whose answer fills all three lists;
        /// entries of the caller's array are rewritten in place.
        /// </summary>
        private static IEnumerator GetVersionSpecificServers(string[] tostersHosts)
        {
            for (int i = 0; i < tostersHosts.Length; i++)
            {
                if (!tostersHosts[i].StartsWith("http://") && !tostersHosts[i].StartsWith("https://"))
                {
                    tostersHosts[i] = "http://" + tostersHosts[i];
                }
                if (!tostersHosts[i].EndsWith("/"))
                {
                    tostersHosts[i] += "/";
                }
                var baseUri = new Uri(tostersHosts[i]);
                var tosterQueryUri = new Uri(baseUri, "api/gateways/" + m_config.GameId + "/" + m_config.Platform + "/" + m_config.BuildVersion);
                using (var listsWWW = new WWW(tosterQueryUri.AbsoluteUri))
                {
                    yield return listsWWW;
                    if (String.IsNullOrEmpty(listsWWW.error))
                    {
                        try
                        {
                            // Expects a JSON object of strings, each a comma-separated list;
                            // unknown keys are ignored, and a missing key keeps the list set by an
                            // earlier toster.
                            Dictionary<string, string> rawLists = JsonConvert.DeserializeObject<Dictionary<string, string>>(listsWWW.text);

                            foreach (var rawList in rawLists)
                            {
                                switch (rawList.Key)
                                {
                                    case "gateways":
                                        GatewayHosts = ParseHostInfoList(rawList.Value);
                                        break;
                                    case "tosters":
                                        TosterServers = ParseHostInfoList(rawList.Value);
                                        break;
                                    case "chats":
                                        ChatServers = ParseChatServerInfoList(rawList.Value);
                                        break;
                                }
                            }
                        } catch (Exception e)
                        {
                            // A parse failure falls through to the check below, which moves on to
                            // the next toster if any list is still empty.
                            DalviVanLog.Log("Failed to read servers list. ERROR: " + e);
                        }

                        // Null and empty lists both count as missing.
                        if ((GatewayHosts != null ? GatewayHosts.Count : 0) == 0 ||
                            (TosterServers != null ? TosterServers.Count : 0) == 0 ||
                            (ChatServers != null ? ChatServers.Count : 0) == 0)
                        {
                            DalviVanLog.Log("Toster (" + tosterQueryUri.AbsoluteUri + ") responded with an empty list of gateways");
                            continue;
                        }
                        Initialized = true;
                        break;
                    }
                    DalviVanLog.Log("Toster returned error: " + listsWWW.error);
                }
            }
        }

        /// <summary>
        /// Entries that ChatServerInfo cannot parse are dropped, so bad input gives a shorter or
        /// empty list, never null.
        /// </summary>
        private static List<ChatServerInfo> ParseChatServerInfoList(string rawList)
        {
            var chatServers = new List<ChatServerInfo>();
            var hostEntries = rawList.Trim().Split(new [] {','}, StringSplitOptions.RemoveEmptyEntries);
            foreach (var hostEntry in hostEntries)
            {
                var chatServerInfo = ChatServerInfo.FromString(hostEntry);
                if (chatServerInfo != null)
                {
                    chatServers.Add(chatServerInfo);
                }
            }
            return chatServers;
        }

        /// <summary>
        /// Same as above for host entries, e.g. "a:1,b:2" gives two HostInfo values.
        /// </summary>
        private static List<HostInfo> ParseHostInfoList(string rawList)
        {
            var hostList = new List<HostInfo>();
            var hostEntries = rawList.Trim().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var hostEntry in hostEntries)
            {
                var hostInfo = HostInfo.FromString(hostEntry);
                if (hostInfo != null)
                {
                    hostList.Add(hostInfo);
                }
            }
            return hostList;
        }
    }
}
