using System;
using System.Collections;
using System.Collections.Generic;
using CyriVio.MultiplatformSDK;
using UnityEngine;

/// <summary>
/// The player's reminders: the time shift full again and a gift come, as local notifications
/// through the SDK, and the device's push token on the game's servers once the player is known.
/// </summary>
public class PushWooshManager : IndependetSingletonBehaviour<PushWooshManager>
{
    static readonly SortedDictionary<string, object> timeshiftContext = new SortedDictionary<string, object> { { "reminder", "timeshift" } };
    static readonly SortedDictionary<string, object> giftContext = new SortedDictionary<string, object> { { "reminder", "gift" } };

    NotificationsConfig _config;
    /// <summary>
    /// The first read starts the local notifications with this config.
    /// </summary>
    public NotificationsConfig config
    {
        get
        {
            if (_config == null)
            {
                _config = new NotificationsConfig { OwnerBehaviour = this };
                _config.UserName = PlayerPrefs.GetString("pw_name", string.Empty);
                _config.FacebookId = PlayerPrefs.GetString("pw_fbid", string.Empty);
                LocalNotifications.Initialize(_config);
            }
            return _config;
        }
    }

    /// <summary>
    /// When the scheduled time-shift reminder fires; MinValue while none is scheduled.
    /// </summary>
    public DateTime timeshiftReminderAt { get; private set; }

    void Start()
    {
        StartCoroutine(RegisterForPush());
    }

    /// <summary>
    /// The token is stored under the player's id, so this waits for the servers' list and the
    /// player's id from the game server.
    /// </summary>
    IEnumerator RegisterForPush()
    {
        while (!ServerRequests.Initialized || FacebookSocialUtil.playerId == 0)
            yield return new WaitForSeconds(1);
        RemoteNotifications.Initialize(config);
    }

    /// <summary>
    /// The time shift refills each frame, so a reminder for the same moment (within a minute) is
    /// kept rather than scheduled again.
    /// </summary>
    public void CreateLocalNotificationForTimeshift(int seconds)
    {
        var at = DateTime.Now.AddSeconds(seconds);
        if (Math.Abs((at - timeshiftReminderAt).TotalSeconds) < 60 || proxy == null)
            return;
        timeshiftReminderAt = at;
        proxy.ScheduleNotifcation(I2.Loc.ScriptLocalization.Get("notifications/timeshift"), timeshiftContext, seconds);
    }

    /// <summary>
    /// Repeated cancels (the time shift drains each frame) reach the platform once.
    /// </summary>
    public void CancelTimeshiftNotification()
    {
        timeshiftReminderAt = DateTime.MinValue;
        if (proxy != null)
            proxy.CancelNotification(timeshiftContext, true);
    }

    public void CreateLocalNotificationForGift()
    {
        if (proxy != null)
            proxy.ScheduleNotifcation(I2.Loc.ScriptLocalization.Get("notifications/gift"), giftContext, 1);
    }

    public void SetUserNameAndFBID(string userName, string fbid)
    {
        config.UserName = userName;
        config.FacebookId = fbid;
        PlayerPrefs.SetString("pw_name", userName ?? string.Empty);
        PlayerPrefs.SetString("pw_fbid", fbid ?? string.Empty);
    }

    /// <summary>
    /// Reading config first starts the local notifications.
    /// </summary>
    LocalNotificationsProxy proxy { get { return config != null ? LocalNotifications.Proxy : null; } }
}
