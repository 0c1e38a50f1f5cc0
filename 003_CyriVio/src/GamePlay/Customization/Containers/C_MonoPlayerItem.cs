/*
 * ScriptableObject container whose item list holds MonoPlayerItem entries.
 */
using UnityEngine;
using GamePlay.Items;

namespace GamePlay.Customization.Containers
{
    public class C_MonoPlayerItem : C_PlayerItem<MonoPlayerItem>
    {

    }
}
