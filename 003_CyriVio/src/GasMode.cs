/// <summary>
/// How the throttle is given: by holding the gas button, or always on.
/// </summary>
public enum GasMode
{
    button = 0,
    automatic = 1
}
