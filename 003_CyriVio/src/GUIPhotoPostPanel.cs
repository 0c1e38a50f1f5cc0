/*
 * Turns the menu camera off once the show tween finishes, and back on right after Deactivate is
 * called, without waiting for any tween.
 */
using UnityEngine;
using UnityEngine.UI;

class GUIPhotoPostPanel : GUIPanel
{
    public override void Activate(bool instant)
    {
        base.Activate(instant);
        
        tweenController.OnFinishedActionAdd(SingletonBehaviour<MenuCameraControler>.instance.TurnOffCamera);
    }

    public override void Deactivate(bool instant)
    {
        base.Deactivate(instant);

        SingletonBehaviour<MenuCameraControler>.instance.TurnOnCamera();
    }
}
