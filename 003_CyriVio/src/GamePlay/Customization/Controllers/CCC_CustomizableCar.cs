/*
 * Car selection controller that differs from its generic base only in its prefs name, "CC" plus
 * the object name, which keeps its saves apart from the base "CI" key.
 */
using GamePlay.Customization.Containers;
using GamePlay.Customization.Controllers;
using GamePlay.Items;
using UnityEngine;

namespace GamePlay.Customization.Controllers
{
    [HierarchyWindowExtension.Icon( "Assets/Editor Extensions/Hierarchy Window Extensions/Icons/controler.psd", typeof(CCC_CustomizableCar) )]
    public class CCC_CustomizableCar : CCC_MonoPlayerItem<CustomizableCar>
    {
        public override string controllerPreffName
        {
            get
            {
                return "CC" + name;
            }
        }
    }
}
