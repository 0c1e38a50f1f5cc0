// Stand-in for the game's Java SDK (com.gardetia.SDK.Activity) and what stands behind it on a
// device: Google Play games services (sign-in, achievements, leaderboards), the local
// notifications and the push token. It answers by UnitySendMessage to the listener GameObject, as
// the Java side does, and keeps what it was given so that a run can show it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardetia.SDK
{
    public class Activity
    {
        /// <summary>Whether the device has a Google account that signs in (the starter may change it).</summary>
        public static bool googleAccountAvailable = true;
        /// <summary>The SDK object that SetSDK made last.</summary>
        public static Activity Instance { get; private set; }

        public string listener;
        public bool signedIn;
        public readonly string playerId = "g" + Guid.NewGuid().ToString("N").Substring(0, 12);
        public readonly string deviceId = Guid.NewGuid().ToString("N");
        public readonly HashSet<string> unlockedAchievements = new HashSet<string>();
        public readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
        public readonly Dictionary<string, long> leaderboardScores = new Dictionary<string, long>();
        /// <summary>Scheduled notifications by id: their message and when they are due.</summary>
        public readonly Dictionary<string, KeyValuePair<string, DateTime>> notifications = new Dictionary<string, KeyValuePair<string, DateTime>>();
        /// <summary>What the platform's screens showed, in order ("achievements", "leaderboards", "leaderboard ID").</summary>
        public readonly List<string> shown = new List<string>();
        public string[] alertButtons;
        string alertCallback;

        public static Activity SetSDK(string listenerName, bool debug)
        {
            return Instance = new Activity { listener = listenerName };
        }

        void Send(string method, string message)
        {
            var go = GameObject.Find(listener);
            if (go != null)
                go.SendMessage(method, message);
        }

        void Log(string what) { Debug.Log("Android SDK: " + what); }

        public void ConnectGoogle(bool gameServices, string callback)
        {
            signedIn = googleAccountAvailable;
            Log(signedIn ? "signed in as " + playerId : "sign-in failed");
            Send(callback, signedIn ? "1" + playerId : "0");
        }

        public void DisconnectGoogle() { signedIn = false; }

        public void GetAuthorizationToken(string callback)
        {
            Send(callback, signedIn ? "1" + Guid.NewGuid().ToString("N") : "0");
        }

        public void UnlockAchievement(string id)
        {
            if (signedIn && unlockedAchievements.Add(id)) Log("achievement unlocked " + id);
        }

        public void IncrementAchievement(string id, int steps)
        {
            if (!signedIn) return;
            int current;
            achievementSteps.TryGetValue(id, out current);
            achievementSteps[id] = current + steps;
            Log("achievement " + id + " at " + achievementSteps[id]);
        }

        /// <summary>Steps only grow, as on the games services.</summary>
        public void SetAchievementStep(string id, int steps)
        {
            if (!signedIn) return;
            int current;
            achievementSteps.TryGetValue(id, out current);
            achievementSteps[id] = Math.Max(current, steps);
            Log("achievement " + id + " at " + achievementSteps[id]);
        }

        public void ShowAchievements() { if (signedIn) Shown("achievements"); }

        /// <summary>A leaderboard keeps the player's best score.</summary>
        public void SetLeaderboard(string id, long score)
        {
            if (!signedIn || string.IsNullOrEmpty(id)) return;
            long best;
            leaderboardScores[id] = leaderboardScores.TryGetValue(id, out best) ? Math.Max(best, score) : score;
            Log("leaderboard " + id + " best " + leaderboardScores[id]);
        }

        /// <summary>An empty id shows the list of all leaderboards.</summary>
        public void ShowLeaderboard(string id) { if (signedIn) Shown(string.IsNullOrEmpty(id) ? "leaderboards" : "leaderboard " + id); }

        void Shown(string what) { shown.Add(what); Log("shows " + what); }

        public void ScheduleNotification(string title, string message, string id, string icon, long seconds, string sound)
        {
            notifications[id] = new KeyValuePair<string, DateTime>(message, DateTime.Now.AddSeconds(seconds));
            Log("notification " + id + " \"" + message + "\" in " + seconds + " s");
        }

        public void CancelNotification(string id)
        {
            if (notifications.Remove(id)) Log("notification " + id + " cancelled");
        }

        /// <summary>Answers "deviceId#DEV#token", the format the game reads.</summary>
        public void GetNotificationToken(string sender, string callback)
        {
            Send(callback, deviceId + "#DEV#" + "push-" + deviceId.Substring(0, 16));
        }

        public void ShowAlertView(string title, string message, string[] buttons, string callback)
        {
            alertButtons = buttons;
            alertCallback = callback;
            Log("alert \"" + title + "\": " + message + " [" + string.Join(", ", buttons) + "]");
        }

        /// <summary>The player presses a button of the open alert.</summary>
        public void PressAlertButton(int index)
        {
            if (alertCallback == null) return;
            var callback = alertCallback;
            alertCallback = null;
            alertButtons = null;
            Send(callback, index.ToString());
        }
    }
}
