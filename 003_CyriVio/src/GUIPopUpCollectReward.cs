/*
 * A reward pop-up; if a back button is assigned, Awake binds it to the pop-up manager's Back,
 * which hands control to the GUI manager's back action.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIPopUpCollectReward : GUIPanelSingleton<GUIPopUpCollectReward>
{

    public Button buttonBack;

    public override void Awake()
    {
        base.Awake();
        if (buttonBack)
        {
            buttonBack.onClick.AddListener(SingletonBehaviour<GUIPopUpManager>.instance.Back);
        }
    }    
}
