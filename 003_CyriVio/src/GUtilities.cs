/*
 * Static helpers that bind a single click action to a Button and show or hide it, using its
 * GUIPanel when present and otherwise its GTweenController.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class GUtilities
{

    public static void ShowHideButton(Button button, GTweenAct act, bool instant)
{
        if (act != GTweenAct.NOTHING)
{
            GUIPanel panel = button.GetComponent<GUIPanel>();
            if (panel != null)
{
                if (act == GTweenAct.SHOW)
    panel.Activate(instant);
                else
                    panel.Deactivate(instant);
}
            else
{
                // Without a GUIPanel, the button needs a GTweenController. Instant jumps the tween
                // to its end or start; otherwise it plays.
                GTweenController tweenController = button.GetComponent<GTweenController>();
                if (act == GTweenAct.SHOW)
{
                    if (instant)
                        tweenController.ResetToEnd();
                    else
                        tweenController.PlayForward();
}
                else
{
                    if (instant)
                        tweenController.ResetToBeginning();
                    else
                        tweenController.PlayBackwards();
}
}
}
}

    public static void SetupButton(Button button, Action action, GTweenAct act, bool instant = false)
    {

        SetupButtonOnClick(button, action);
        ShowHideButton(button, act, instant);
    }

    public static void SetupButtonOnClick(Button button, Action action)
    {
        // Listeners are cleared first, so passing null leaves the button with no click action.
        button.onClick.RemoveAllListeners();
        if(action!=null)
            button.onClick.AddListener(() => action());
    }
}
