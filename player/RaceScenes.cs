using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    /// <summary>The loading scene and the race scene.</summary>
    public static class RaceScenes
    {
        public static void BuildLoading(List<GameObject> roots)
        {
        }

        public static void BuildRace(List<GameObject> roots)
        {
        }
    }
}
