/*
 * Implements the local notification back end over HTTP, turning scheduling, cancelling, direct
 * sends and the player's playing state into requests to toster servers. Each public call builds an
 * endpoint path from GameId and PlayerId, queues the request on the thread pool and returns at
 * once. The worker tries each base URL in the toster list in order, stops at the first that
 * succeeds and logs every failure. Notification ids travel as the unsigned hash of the id string,
 * so schedule and cancel calls for the same id string address the same path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Threading;
using UnityEngine;

namespace CyriVio.MultiplatformSDK
{
    public class TosterNotificationsClient : LocalNotificationsProxy.IPlatformLocalNotifications
    {
        public class SimpleConfig : LocalNotificationsProxy.ILocalNotificationsConfig
        {
            public string GameId
            {
                get;
                set;
            }

            public string IconName
            {
                get;
                set;
            }

            public string PlayerId
            {
                get;
                set;
            }

            public string SoundName
            {
                get;
                set;
            }

            public string Title
            {
                get;
                set;
            }
        }


        private const string PLAYING_STATE_ENDPOINT = "/notifications/internal/{0}/{1}/playing/{2}";
        private const string SEND_NOTIF_ENDPOINT = "/notifications/internal/{0}/{1}/notif/send";
        private const string SCHEDULE_NOTIF_ENDPOINT = "/notifications/internal/{0}/{1}/notif/{2}/schedule";
        private const string CANCEL_NOTIF_ENDPOINT = "/notifications/internal/{0}/{1}/notif/{2}/cancel";
        /// <summary>
        /// Five minutes; schedules at or below this are dropped.
        /// </summary>
        private const long MIN_SECONDS_SCHEDULE = 5 * 60;

        private LocalNotificationsProxy.ILocalNotificationsConfig m_config;
        /// <summary>
        /// Called from thread pool threads as well as the caller's thread.
        /// </summary>
        private Action<string> m_logFunction;
        /// <summary>
        /// Base URLs are joined directly to endpoints starting with '/', so entries should not end
        /// in a slash.
        /// </summary>
        private List<string> m_tostersList;

        /// <summary>
        /// The explicit interface Initialize is reachable only through the interface, hence the
        /// cast that stores the config.
        /// </summary>
        public TosterNotificationsClient(LocalNotificationsProxy.ILocalNotificationsConfig config, List<string> tostersList, Action<string> logFunction)
        {
            m_logFunction = logFunction;
            m_tostersList = tostersList;
            ((LocalNotificationsProxy.IPlatformLocalNotifications)this).Initialize(config);
        }

        void LocalNotificationsProxy.IPlatformLocalNotifications.Initialize(LocalNotificationsProxy.ILocalNotificationsConfig config)
        {
            m_config = config;
        }

        public void CancelNotification(string id)
        {
            // The cast to uint prints negative hashes as positive numbers, e.g. a hash of -1
            // becomes 4294967295.
            string endpoint = String.Format(CANCEL_NOTIF_ENDPOINT, m_config.GameId, m_config.PlayerId, ((uint)id.GetHashCode()).ToString());
            ThreadPool.QueueUserWorkItem(GetRequest, endpoint);
        }

        public void ScheduleNotification(string message, string id, long secondsInterval)
        {
            // An interval of 300 seconds is skipped; 301 is sent.
            if (secondsInterval <= MIN_SECONDS_SCHEDULE)
            {
                m_logFunction("Skipping notification " + id + ". Schedule time " + secondsInterval + " is to near.");
                return;
            }
            string endpoint = String.Format(SCHEDULE_NOTIF_ENDPOINT, m_config.GameId, m_config.PlayerId, ((uint)id.GetHashCode()).ToString());
            // message and secondsInterval are captured by the lambda, and the endpoint arrives as
            // the work item's state.
            ThreadPool.QueueUserWorkItem(rawEndpoint =>
                {
                    var endpointData = new NameValueCollection();
                    endpointData.Add("Message", message);
                    // UTC time in "s" format ("yyyy-MM-ddTHH:mm:ss", no offset), so the device's
                    // time zone plays no part. It is computed when the work item runs, not at the call.
                    endpointData.Add("SendTime", DateTime.UtcNow.AddSeconds(secondsInterval).ToString("s"));
                    PostRequest(rawEndpoint, endpointData);
                }, endpoint);
        }

        /// <summary>
        /// Sends 1 for playing and 0 otherwise as the last path segment.
        /// </summary>
        public void UpdatePlayingState(bool isPlaying)
        {
            var endpoint = String.Format(PLAYING_STATE_ENDPOINT, m_config.GameId, m_config.PlayerId, isPlaying ? 1 : 0);
            ThreadPool.QueueUserWorkItem(GetRequest, endpoint);
        }

        public void NotifyPlayer(string message, uint customPlayerId = 0)
        {
            // 0 means the configured player; any other value addresses that player id instead.
            string playerId = customPlayerId != 0 ? customPlayerId.ToString() : m_config.PlayerId;
            string endpoint = String.Format(SEND_NOTIF_ENDPOINT, m_config.GameId, playerId);
            ThreadPool.QueueUserWorkItem(rawEndpoint =>
                {
                    var endpointData = new NameValueCollection();
                    endpointData.Add("Message", message);
                    PostRequest(rawEndpoint, endpointData);
                }, endpoint);
        }

        /// <summary>
        /// Takes object to match the thread pool's WaitCallback; the body is discarded, and any
        /// answer without an exception counts as success.
        /// </summary>
        private void GetRequest(object rawEndpoint)
        {
            string endpoint = rawEndpoint as string;
            foreach (var toster in m_tostersList)
            {
                // A fresh WebClient for each attempt, disposed before the next toster is tried.
                using (var client = new WebClient())
                {
                    try
                    {
                        client.DownloadString(toster + endpoint);
                        m_logFunction("Successful request: " + endpoint);
                        return;
                    } catch (WebException)
                    {
                        m_logFunction(String.Format("Request to {0} failed", toster + endpoint));
                    } catch (Exception e)
                    {
                        m_logFunction(String.Format("Request to {0} returned exception: {1}", toster + endpoint, e.ToString()));
                    }
                }
            }
            m_logFunction("Failed to send request to any toster: " + endpoint);
        }

        /// <summary>
        /// UploadValues posts the fields form-encoded; the toster loop and logging match
        /// GetRequest.
        /// </summary>
        private void PostRequest(object rawEndpoint, NameValueCollection data)
        {
            string endpoint = rawEndpoint as string;
            foreach (var toster in m_tostersList)
            {
                using (var client = new WebClient())
                {
                    try
                    {
                        client.UploadValues(toster + endpoint, data);
                        m_logFunction("Successful request: " + endpoint);
                        return;
                    } catch (WebException)
                    {
                        m_logFunction(String.Format("Request to {0} failed", toster + endpoint));
                    } catch (Exception e)
                    {
                        m_logFunction(String.Format("Request to {0} returned exception: {1}", toster + endpoint, e.ToString()));
                    }
                }
            }
            m_logFunction("Failed to send request to any toster: " + endpoint);
        }
    }
}
