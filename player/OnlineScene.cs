using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    /// <summary>The shop's pack pages, and the friends and leaderboard screens' item prefabs.</summary>
    public static class OnlineScene
    {
        public static void Build(List<GameObject> roots, GameObject shop, GameObject friends, GameObject leaderboards)
        {
        }
    }
}
