/// <summary>
/// Gearbox option of the steering settings, in the order the steering screen offers it. AUTO
/// and automatical are one value under the two names the code uses.
/// </summary>
public enum GearsShiftingMode
{
    automatical = 0,
    manual = 1,
    AUTO = automatical,
    MANUAL = manual
}
