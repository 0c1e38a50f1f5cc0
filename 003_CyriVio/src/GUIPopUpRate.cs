/*
 * A rate pop-up whose optional back button returns through GUIPopUpManager.Back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class GUIPopUpRate : GUIPanelSingleton<GUIPopUpRate>
{

    public Button buttonBack;
    public override void Awake()
    {
        base.Awake();
        if (buttonBack)
            buttonBack.onClick.AddListener(GUIPopUpManager.instance.Back);
    }
 
}
