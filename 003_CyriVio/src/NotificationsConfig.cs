using CyriVio.MultiplatformSDK;
using UnityEngine;

/// <summary>
/// The game's settings for the SDK's local and remote notifications: who the player is, how a
/// reminder looks, and which behaviour runs the token's upload.
/// </summary>
public class NotificationsConfig : LocalNotificationsProxy.ILocalNotificationsConfig, RemoteNotifications.IRemoteNotificationsConfig
{
    public string GameId { get; set; }
    public string Title { get; set; }
    public string IconName { get; set; }
    public string SoundName { get; set; }
    public string GCMSender { get; set; }
    public MonoBehaviour OwnerBehaviour { get; set; }
    public string UserName { get; set; }
    public string FacebookId { get; set; }

    string playerId;
    /// <summary>
    /// The game server's id of the player (known after the Facebook login) unless one is set.
    /// </summary>
    public string PlayerId
    {
        get { return playerId ?? FacebookSocialUtil.playerId.ToString(); }
        set { playerId = value; }
    }

    public NotificationsConfig()
    {
        GameId = "com.CyriVio.DriftZone2";
        Title = "Drift Zone 2";
        IconName = "app_icon";
        SoundName = "default";
        GCMSender = string.Empty;
    }
}
