/// <summary>
/// Sign helpers for tween offsets: inverseHigher makes a value not above zero, inverseLower makes
/// it not below zero, each by flipping the sign only when needed.
/// </summary>
public static class FloatExtensions
{
    public static float inverseHigher(this float value)
    {
        return value > 0f ? -value : value;
    }

    public static float inverseLower(this float value)
    {
        return value < 0f ? -value : value;
    }
}
