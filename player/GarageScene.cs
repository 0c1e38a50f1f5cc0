using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    /// <summary>The garage's content: the cars with their parts, paints, suspension and plate, the garage cameras, and the garage screen's controls.</summary>
    public static class GarageScene
    {
        public static void Build(List<GameObject> roots, GameObject gui, GameObject garage)
        {
        }
    }
}
