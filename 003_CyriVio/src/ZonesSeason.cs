/// <summary>
/// A season of zone levels.
/// </summary>
[System.Serializable]
public class ZonesSeason : Season
{
}
