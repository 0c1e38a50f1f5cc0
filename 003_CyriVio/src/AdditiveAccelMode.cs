/// <summary>
/// Whether tilting the device adds to joystick steering, in the order the steering screen offers
/// it. The zero value (optional) turns the tilt on.
/// </summary>
public enum AdditiveAccelMode
{
    optional = 0,
    off = 1
}
