/*
 * On Awake, assigns the anti-aliasing setting to itself, so that property's setter runs once with
 * the current value.
 */
using UnityEngine;
using VehiclePhysics;

namespace PerformaceControllers
{ 
    public class GlobalPerformaceController : SingletonBehaviour<GlobalPerformaceController>
    {
        void Awake()
        {
            Settings.GFXSettings.AntyAliasing = Settings.GFXSettings.AntyAliasing;
        }
    }
}
