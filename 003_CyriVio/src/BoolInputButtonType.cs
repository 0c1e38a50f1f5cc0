/// <summary>
/// What a held HUD button drives (BoolInputButton).
/// </summary>
public enum BoolInputButtonType
{
	CLUTCH,
	HANDBRAKE,
	TIMESHIFT,
	LEFT,
	RIGHT,
	REVERSE
}
