/*
 * Holds actions and runs them in ascending priority order. The list is re-sorted after every add.
 * Each Invoke walks a copy of the list, so listeners may add or remove listeners while it runs.
 */
using System;
using System.Collections; using System.Collections.Generic; using UnityEngine;

public struct PriorityListener {
    public Action action;
    public int priority;
}
public class EventPriority{
    public List<PriorityListener> listeners = new List<PriorityListener>();
    /// <summary>
    /// With removeOnInvoke the action is wrapped so it removes its own entry after its first run.
    /// The wrapper captures the local variable, not a copy, so it already holds the assigned action
    /// and priority. Remove then finds the stored copy by field-wise struct equality.
    /// </summary>
    public void AddListener(Action action, int priority, bool removeOnInvoke = false){
        if(removeOnInvoke){
            PriorityListener selfRemoveListener = new PriorityListener();
            Action selfRemove = delegate()
            {
                action();
                listeners.Remove(selfRemoveListener);
            };
            selfRemoveListener.action = selfRemove;
            selfRemoveListener.priority = priority;
            listeners.Add(selfRemoveListener);
        }else{
            listeners.Add(new PriorityListener(){action = action, priority = priority});
        }
        // List.Sort is not stable, so listeners with equal priority may run in any order.
        listeners.Sort(delegate(PriorityListener a, PriorityListener b) { return a.priority.CompareTo(b.priority); });
    }
    public void RemoveAllListeners(){
        listeners.Clear();
    }
    public void Invoke(){
        foreach(PriorityListener s in listeners.ToArray()){
            s.action();
        }
    }
    /// <summary>
    /// The optional pre and post actions run around each listener, not once around the whole call.
    /// </summary>
    public void Invoke(Action preAction, Action postAction){
        foreach(PriorityListener s in listeners.ToArray()){
            if(preAction != null){
                preAction();
            }
            s.action();
            if(postAction != null){
                postAction();
            }
        }
    }
}
