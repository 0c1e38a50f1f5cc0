/*
 * Three-way comparisons returning -1, 0 or 1, usable as Comparison delegates; for floats, any NaN
 * argument yields 1.
 */
using UnityEngine;

public class AiComparers
{
    public static int CompareFloat(float a, float b)
    {
        if (a == b)
            return 0;
        if (a < b)
            return -1;
        return 1;
    }

    public static int CompareInt(int a, int b)
    {
        if (a == b)
            return 0;
        if (a < b)
            return -1;
        return 1;
    }
}
