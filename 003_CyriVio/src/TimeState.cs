/// <summary>
/// Game time runs in NORMAL and stops in both pauses.
/// </summary>
public enum TimeState
{
    NORMAL,
    PAUSE,
    SUMMARYPAUSE
}
