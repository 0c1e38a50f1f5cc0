/*
 * Deactivating this panel disables every pop-up through the pop-up manager instead of running the
 * base deactivation.
 */
using UnityEngine;

public class GUIPopUp : GUIPanelSingleton<GUIPopUp>
{
    public override void Awake()
    {
        base.Awake();
    }
    public override void Deactivate(bool instant = false)
    {
        SingletonBehaviour<GUIPopUpManager>.instance.DisableAll(false, false, null);
    }
}
