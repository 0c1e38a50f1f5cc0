/*
 * A refill pop-up with only a back button, wired in Awake to GUIPopUpManager.Back when one is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using AIUnityTools;

public class GUIPopUpTimeShiftRefill : GUIPanelSingleton<GUIPopUpTimeShiftRefill>
{
    public Button buttonBack;
    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
        if (buttonBack)
        {
            buttonBack.onClick.AddListener(GUIPopUpManager.instance.Back);
        }
    }
}
