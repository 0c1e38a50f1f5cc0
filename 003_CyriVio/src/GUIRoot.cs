/*
 * Generic singleton UI root that, in Awake, collects every non-null GUIPanel field of its
 * GUIPanelsContainer into panelsList, leaving out GUIMainBar and GUITouchSystem panels, and can
 * switch the listed panels off in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[RequireComponent(typeof(GUIPanelsContainer))]
public class GUIRoot<T> : SingletonBehaviour<T> where T : MonoBehaviour
{
    public GUIPanelsContainer panels;

    public float panelsAnimationTime = .8f;
    public List<GUIPanel> panelsList = new List<GUIPanel>();

    [ContextMenu("Validate")]
    public virtual void OnValidate()
    {
        // Searches only when no container is assigned, and logs an error if none is found.
        if (panels == null)
        {
            panels = GetComponentInChildren<GUIPanelsContainer>();
            if (panels == null)
            {
                if ((panels = GetComponent<GUIPanelsContainer>()) == null)
                {
                    Debug.LogError("Couldn't find any GUIPanelsContainer", this);
                }
            }
        }
    }

    public virtual void Awake()
    {
        Init();
    }

    /// <summary>
    /// Panels in excluded are activated instead of deactivated, so among the listed panels only
    /// those stay shown. An empty params list deactivates them all.
    /// </summary>
    public virtual void DisableAll(bool instant = false, bool push = false, params GUIPanel[] excluded)
    {
        for (int i = 0; i < panelsList.Count; i++)
        {
            if (excluded==null || !excluded.Contains(panelsList[i]))
                panelsList[i].Deactivate(instant);
            else
                panelsList[i].Activate(instant);
        }

    }

    protected void Init()
    {
        // Clearing first keeps repeated calls from duplicating entries; panels must already be
        // assigned.
        panelsList.Clear();
        foreach (FieldInfo field in panels.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.FieldType == typeof(GUIPanel))
            {
                GUIPanel panel = (GUIPanel)field.GetValue(panels);
                if (panel != null)
                    if(!(panel is GUIMainBar) && !(panel is GUITouchSystem))
                        panelsList.Add(panel);
            }
        }

    }


}
