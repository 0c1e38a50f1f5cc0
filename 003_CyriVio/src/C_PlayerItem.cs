/*
 * Two containers share the same list logic: C_PlayerItem is a ScriptableObject asset, and
 * CPoor_PlayerItem is a plain serializable class that can be embedded in other objects. IndexOf
 * matches by reference identity rather than Equals and expects items to be set, while Count
 * returns 0 for a null list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class C_PlayerItem<T> :ScriptableObject,IItemContainer where T : IPlayerItem
{

    public List<T> items;

    public int IndexOf(T actual)
    {
        return items.FindIndex((x) =>
        {
            return (object)x == (object)actual;

        });
    }

    public int Count
    {
        get
        {
            if (items == null)
            {
                return 0;
            }

            return items.Count;
        }
    }
}
[Serializable]
public class CPoor_PlayerItem<T> :IItemContainer where T : IPlayerItem
{

    public List<T> items;

    public int IndexOf(T actual)
    {
        return items.FindIndex((x) =>
        {
            return (object)x == (object)actual;

        });
    }

    public int Count
    {
        get
        {
            if (items == null)
            {
                return 0;
            }

            return items.Count;
        }
    }
}
