using System;
using UnityEngine;

/// <summary>
/// Delayed calls that ignore the game's time scale, and a search down the hierarchy.
/// </summary>
public static class UnityObjectExtensions
{
    /// <summary>Runs action after delay unscaled seconds, unless the object is destroyed by then.</summary>
    public static void InvokeUnscaled(this GameObject gameObject, Action action, float delay)
    {
        TimeController.InvokeUnscaled(() => { if (gameObject) action(); }, delay);
    }

    public static void InvokeUnscaled(this MonoBehaviour behaviour, Action action, float delay)
    {
        behaviour.gameObject.InvokeUnscaled(action, delay);
    }

    /// <summary>Runs action in the next frame.</summary>
    public static void InvokeSkipFrame(this GameObject gameObject, Action action)
    {
        gameObject.InvokeUnscaled(action, 0f);
    }

    /// <summary>The first transform below this one, at any depth, with the given name.</summary>
    public static Transform Search(this Transform transform, string name)
    {
        foreach (Transform child in transform)
        {
            if (child.name == name)
                return child;
            Transform found = child.Search(name);
            if (found != null)
                return found;
        }
        return null;
    }
}
