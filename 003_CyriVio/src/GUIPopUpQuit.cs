/*
 * A quit confirmation pop-up: back runs GUIManager.BackAction rather than the pop-up manager's
 * Back, quit calls Application.Quit, and either button may be left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using AIUnityTools;

public class GUIPopUpQuit : GUIPanelSingleton<GUIPopUpQuit>
{
    public Button  buttonBack;
    public Button buttonQuit;
    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
        if (buttonBack)
        {
            buttonBack.onClick.AddListener(GUIManager.instance.BackAction);
        }
        if (buttonQuit)
        {
            buttonQuit.onClick.AddListener(Application.Quit);
        }

    }
}
