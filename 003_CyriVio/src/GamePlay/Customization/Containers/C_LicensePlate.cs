/*
 * Player item container that also holds a plate material and an array of textures.
 */
using UnityEngine;

namespace GamePlay.Customization.Containers
{
    public class C_LicensePlate : C_MonoPlayerItem
    {
        public Material material;
        public Texture2D [] textures;

    }
}
