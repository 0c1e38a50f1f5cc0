using UnityEngine;
using CyriVio.MultiplatformSDK;

/// <summary>
/// Plain settable ServerRequests config; OwnerBehaviour runs the discovery coroutines.
/// </summary>
public class ServerRequestsConfig : ServerRequests.IServerRequestsConfig
{
    public string MainServerUrl { get; set; }
    public MonoBehaviour OwnerBehaviour { get; set; }
    public string GameId { get; set; }
    public string Platform { get; set; }
    public string BuildVersion { get; set; }
}
