/// <summary>
/// A season of track levels.
/// </summary>
[System.Serializable]
public class TracksSeason : Season
{
}
