/*
 * Extension helpers that fetch the GUIPanel on a behaviour's object, and rebind a Button's click
 * to run an action, optionally also handing a re-run of it to GUIManager.instance.PushAction.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GExtensions
{
    public static GUIPanel GetPanel(this MonoBehaviour mono)
{
        return mono.GetComponent<GUIPanel>();
    }
    public static GUIPanel GetPanel(this UIBehaviour uib)
    {
        return uib.GetComponent<GUIPanel>();
    }
    public static void SetupOnPress(this Button button, Action action, bool pushBack = false)
{
        Action composedAction = () =>
{
            action();
            if (pushBack)
{

                GUIManager.instance.PushAction(() => action());
}
};


        if (button != null)
{
            // Clearing listeners first means calling this again replaces the click handler instead
            // of adding a second one; with pushBack, each press runs the action now and also
            // queues a lambda that runs it again.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(
delegate
            {
                    composedAction();
}
);
}
        else
{

            Debug.Log("null button");
}
}
    }
