/*
 * Serializable range helpers: an attribute carrying limits, a range that picks a random float, and
 * a property holding a sub-range together with its outer limits.
 */
using UnityEngine;
using System;


public class MinMaxRangeAttribute : PropertyAttribute
{
    public float minLimit;
    public float maxLimit;

    public MinMaxRangeAttribute(float minLimit, float maxLimit)
    {
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;
    }
}

[Serializable]
public class MinMaxRange
{
    public float rangeStart;
    public float rangeEnd;

    public float GetRandomValue()
    {
        // Unity's float Random.Range includes both ends; nothing here checks that start is below
        // end.
        return UnityEngine.Random.Range(rangeStart, rangeEnd);
    }
}

[Serializable]
public class MinMaxProperty
{
    public MinMaxProperty(float min, float max, float globalMin, float globalMax)
    {
        this.min = min;
        this.max = max;
        this.globalMin = globalMin;
        this.globalMax = globalMax;
    }

    public float globalMin;
    public float globalMax;
    public float min;
    public float max;
}
