/*
 * Base for controllers that pick one entry out of an indexed collection by preffId; subclasses
 * supply Count, OnSet and navigation. It also gathers scene GUI anchors: its own serialized list,
 * plus anchors that other owners register at runtime. The registering owner is recorded for each
 * anchor so that a removal can be passed back to it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public abstract class CollectionCustomizationController : CustomizationController , ISceneGuiAnchorsOwner , IActualItemPossesion , IListNavigate
{
    public bool useReordering;
    [NonSerialized]
    public string containerNameForCreate;
    /// <summary>
    /// Index of the selected entry; subclasses read it in actual.
    /// </summary>
    public int preffId;
    public List<SceneGuiAnchor> sceneGuiAnchors;
    [NonSerialized]
    public List<SceneGuiAnchor> externSceneGuiAnchors;
    [NonSerialized]
    public Dictionary<SceneGuiAnchor, ISceneGuiAnchorsOwner> externSceneGuiAnchorsDictionary;
    public abstract bool actualItemPossesion { get; }
    public abstract object actualObject { get; }
    public abstract void OnSet();
    public abstract int Count { get; }
    public abstract bool ListNavigate(ListNavigateAction navigateAction);
    [NonSerialized]
    public SceneGuiAnchor lastSceneGuiAnchorUsed;

    [HideInInspector]
    public bool editAnchorsMode;

    /// <summary>
    /// Both collections are created on first use; registering the same anchor twice adds it once
    /// and keeps the first owner.
    /// </summary>
    public void AnchorRegistr(SceneGuiAnchor anchor, ISceneGuiAnchorsOwner owner)
    {
        if (externSceneGuiAnchorsDictionary == null)
        {
            externSceneGuiAnchorsDictionary = new Dictionary<SceneGuiAnchor, ISceneGuiAnchorsOwner>();
        }
        if (externSceneGuiAnchors == null)
        {
            externSceneGuiAnchors = new List<SceneGuiAnchor>();
        }
        if (!externSceneGuiAnchors.Contains(anchor))
        {
            externSceneGuiAnchors.Add(anchor);
        }
        if (!externSceneGuiAnchorsDictionary.ContainsKey(anchor))
        {
            externSceneGuiAnchorsDictionary.Add(anchor, owner);
        }
    }

    public void AnchorUnregistr(SceneGuiAnchor anchor, ISceneGuiAnchorsOwner owner)
    {
        if (externSceneGuiAnchors == null)
        {
            externSceneGuiAnchorsDictionary = null;
        }
        else
        {
            externSceneGuiAnchors.Remove(anchor);
            externSceneGuiAnchorsDictionary.Remove(anchor);
        }
    }

    public GameObject ownerGameObject { get { return gameObject; } }

    /// <summary>
    /// Builds a fresh list on every call, own anchors first and then external ones; an anchor held
    /// in both lists appears twice.
    /// </summary>
    public List<SceneGuiAnchor> allSceneGuiAnchors
    {
        get
        {
            var list = new List<SceneGuiAnchor>();

            if (sceneGuiAnchors != null) { list.AddRange(sceneGuiAnchors); }
            if (externSceneGuiAnchors != null) { list.AddRange(externSceneGuiAnchors); }

            return list;
        }
    } 

    public void AddAnchor( SceneGuiAnchor anchor )
    {
        if (sceneGuiAnchors == null) { sceneGuiAnchors = new List<SceneGuiAnchor>(); }

        sceneGuiAnchors.Add( anchor );
    }

    /// <summary>
    /// Besides dropping the anchor here, it asks the owner recorded for that anchor to remove it as
    /// well.
    /// </summary>
    public void RemoveAnchor(SceneGuiAnchor anchor)
    {
        if (externSceneGuiAnchors != null && externSceneGuiAnchors.Contains(anchor))
        {
            externSceneGuiAnchors.Remove(anchor);
        }
        if (externSceneGuiAnchorsDictionary != null && externSceneGuiAnchorsDictionary.ContainsKey(anchor))
        {
            externSceneGuiAnchorsDictionary[anchor].RemoveAnchor(anchor);
        }
        if (sceneGuiAnchors != null && sceneGuiAnchors.Contains(anchor))
        {
            sceneGuiAnchors.Remove(anchor);
        }
    }

    /// <summary>
    /// Sorts a copy of all anchors by the distance from the camera to each anchor's world position,
    /// computed against the transform argument rather than this component's own. It returns the
    /// nearest anchor, or null when there are none.
    /// </summary>
    public SceneGuiAnchor FindClosestAnchorToCamera(Camera camera, Transform transform)
    {
        var allAnchor = allSceneGuiAnchors;
        if (allAnchor.Count == 0) { return null; }

        var sortedList = new List<SceneGuiAnchor>();
        sortedList.AddRange(allAnchor);
        sortedList.Sort( (a, b) => {
            return AiComparers.CompareFloat(
                (a.worldPosition(transform)-camera.transform.position).magnitude,
                (b.worldPosition(transform) - camera.transform.position).magnitude);
        } );

        return sortedList[0];
    }

    public virtual int defaultId
    {
        get
        {
            return 0;
        }
    }

    public virtual void PreStepperAction(bool additive){}

    /// <summary>
    /// Passes the id and the subclass's Count to IntUtilities.Normalize; SetDifference sends every
    /// stepped id through here.
    /// </summary>
    public int GetNormalized(int id)
    {
        return IntUtilities.Normalize(id, Count);
    }
}
