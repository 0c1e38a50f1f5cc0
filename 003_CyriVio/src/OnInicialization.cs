/*
 * Runs an action at once when isInicialized reports true, otherwise queues it until
 * CallOnInicialization runs and clears the queue; while isInicialized is unset, AddAction discards
 * the action.
 */
using UnityEngine;
using System;

public class OnInicialization  {
    System.Action  actions;
    public System.Func<bool> isInicialized;

    public void CallOnInicialization()
    {
        if (actions != null)
        {
            actions();
            actions = null;
        }
    }

    public void AddAction(System.Action action)
    {
        if (isInicialized != null)
        {
            if (isInicialized())
                action();
            else
                actions += action;
        }
    }
}
