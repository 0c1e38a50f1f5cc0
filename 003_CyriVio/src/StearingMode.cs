/// <summary>
/// How the car is steered, in the order the steering screen offers it: the on-screen joystick or
/// tilting the device.
/// </summary>
public enum StearingMode
{
    ONLY_JOY = 0,
    ONLY_ACCEL = 1
}
