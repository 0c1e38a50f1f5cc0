/*
 * Sets an object's name to its iname, unless a MonoPlayerItem also sits on it and T is some other
 * type.
 */
using UnityEngine;
using GamePlay.Items;

public class ControllRenamer
{
    public static void Rename<T>(T obj) where T :MonoBehaviour,IName
    {
        if (typeof(T)!= typeof(MonoPlayerItem) && obj.GetComponent<MonoPlayerItem>() != null)
            return;


        obj.name = obj.iname;
    }

}
