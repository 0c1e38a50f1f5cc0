/// <summary>
/// Integer helpers for list indices.
/// </summary>
public static class IntUtilities
{
    /// <summary>
    /// Wraps value into [0, count): -1 with count 5 gives 4, 7 gives 2. A count of 0 or less gives 0.
    /// </summary>
    public static int Normalize(int value, int count)
    {
        if (count <= 0)
            return 0;
        value %= count;
        return value < 0 ? value + count : value;
    }
}
