/*
 * Wraps a platform notification back end so callers can schedule and cancel local notifications
 * either by plain text or by a key-value context. Scheduling folds seconds, minutes, hours and
 * days into one second count and derives the notification id: the message itself, or a string
 * built from the context. It then hands the message, id and interval to the platform object.
 * Cancelling by context rebuilds the same id, so a context used to schedule also cancels. A set of
 * cancelled id hashes lets repeated cancels be skipped, and scheduling an id clears its entry.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CyriVio.MultiplatformSDK
{
    public class LocalNotificationsProxy
    {
        public interface ILocalNotificationsConfig
        {
            string GameId { get; }
            string PlayerId { get; }
            string Title { get; }
            string IconName { get; }
            string SoundName { get; }
        }

        public interface IPlatformLocalNotifications
        {
            void Initialize(ILocalNotificationsConfig config);
            void ScheduleNotification(string message, string id, long secondsInterval);
            void CancelNotification(string id);
        }

        private IPlatformLocalNotifications m_platformLocalNotifications;
        private Action<string> m_logFunction;
        /// <summary>
        /// Hashes of ids cancelled with skipConsequent set; an entry blocks further skipping
        /// cancels of that id until it is scheduled again.
        /// </summary>
        private HashSet<int> m_canceledIds = new HashSet<int>();

        public LocalNotificationsProxy(IPlatformLocalNotifications platformLocalNotifications, Action<string> logFunction)
        {
            m_platformLocalNotifications = platformLocalNotifications;
            m_logFunction = logFunction;
        }

        public void Initialize(ILocalNotificationsConfig config)
        {
            m_platformLocalNotifications.Initialize(config);
        }

        public void ScheduleNotifcation(string message, SortedDictionary<string, object> context = null, int seconds = 0, int minutes = 0, int hours = 0, int days = 0)
        {
            // Each unit is widened to long before multiplying, so large day counts do not overflow
            // int; e.g. minutes 5 and hours 1 give 300 + 3600 = 3900 seconds.
            long interval = 0;
            interval += seconds;
            interval += minutes * 60L;
            interval += hours * 60L * 60;
            interval += days * 24L * 60 * 60;
            m_logFunction("Call to schedule notification: " + message + ". To send in: " + interval);
            var id = context == null ? message : GenerateId(context);
            m_platformLocalNotifications.ScheduleNotification(message, id, interval);
            // Clearing the hash re-arms CancelNotification with skipConsequent, so the next such
            // cancel of this id reaches the platform.
            m_canceledIds.Remove(id.GetHashCode());
        }

        public void CancelNotification(SortedDictionary<string, object> context, bool skipConsequent = false)
        {
            CancelNotification(GenerateId(context), skipConsequent);
        }

        public void CancelNotification(string id, bool skipConsequent = false)
        {
            if (skipConsequent)
            {
                var hash = id.GetHashCode();
                if (m_canceledIds.Contains(hash))
                {
                    m_logFunction("Skipping consequent call to canel notification " + id + ".");
                    return;
                }
                m_canceledIds.Add(hash);
            }
            m_logFunction("Call to cancel notification: " + id + ".");
            m_platformLocalNotifications.CancelNotification(id);
        }

        /// <summary>
        /// SortedDictionary enumerates in key order, so the same pairs give the same id whatever
        /// order they were added in: {b:2, a:1} gives "a=1&amp;b=2&amp;". A null value throws when
        /// ToString is called on it.
        /// </summary>
        private string GenerateId(SortedDictionary<string, object> context)
        {
            var builder = new StringBuilder(128);
            foreach (var kvPair in context)
            {
                builder.Append(kvPair.Key);
                builder.Append('=');
                builder.Append(kvPair.Value.ToString());
                builder.Append('&');
            }
            return builder.ToString();
        }
    }
}
