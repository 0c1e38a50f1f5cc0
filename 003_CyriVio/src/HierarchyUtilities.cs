using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hierarchy searches.
/// </summary>
public static class HierarchyUtilities
{
    /// <summary>
    /// The nearest T below root on each branch, in hierarchy order: a child carrying a T is taken
    /// and its own subtree is not searched further. The root itself is excluded.
    /// </summary>
    public static List<T> FindFirstChildrens<T>(Transform root) where T : Component
    {
        var result = new List<T>();
        for (int i = 0; i < root.childCount; i++)
        {
            var child = root.GetChild(i);
            var component = child.GetComponent<T>();
            if (component != null)
                result.Add(component);
            else
                result.AddRange(FindFirstChildrens<T>(child));
        }
        return result;
    }
}
