/// <summary>
/// The speed unit of the tachometer; the "kmph" preference stores it as a bool (true is KMPH).
/// </summary>
public enum SpeedLocalization
{
	MPH = 0,
	KMPH = 1
}
