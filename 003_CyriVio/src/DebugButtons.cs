/*
 * A singleton behaviour whose per-frame Update does nothing.
 */
using GamePlay;
using UnityEngine;
using UnityEngine.UI;

public class DebugButtons : SingletonBehaviour<DebugButtons>
{
    void Update()
    {
        
    }

}
