/// <summary>
/// The car's handling: ARCADE (the forgiving controller) or PRO.
/// </summary>
public enum RideMode
{
	ARCADE,
	PRO
}
