using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    /// <summary>The settings screens' and the main bar's controls.</summary>
    public static class SettingsScene
    {
        public static void Build(List<GameObject> roots, GameObject mainBar, GameObject settings)
        {
        }
    }
}
