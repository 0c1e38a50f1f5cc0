/*
 * A pop-up whose back button returns through GUIPopUpManager and whose shop button leaves every
 * pop-up to open the shop.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using AIUnityTools;
using Random = System.Random;
using DG.Tweening;


public class GUIPopUpNoCash : GUIPanelSingleton<GUIPopUpNoCash>
{
    public Button buttonBack;

    public Button shopButton;
    public override void Awake()
    {
        base.Awake();
        if (buttonBack)
            buttonBack.onClick.AddListener(GUIPopUpManager.instance.Back);
        if (shopButton)
            shopButton.onClick.AddListener(() =>
            {
                GUIPopUpManager.instance.DisableAll();
                GUIManager.instance.RemoveAllBackActions();
                GUIManager.instance.PushAction(GUIManager.instance.OpenGarage);
                GUIManager.instance.OpenShop();
            });
    }

    public void setCash(int cash)
    {
        Debug.Log("Cash: " + cash);
    }


}
