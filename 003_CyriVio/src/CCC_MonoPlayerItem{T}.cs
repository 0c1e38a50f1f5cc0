/*
 * Selects one item of type T by preffId and shows it in the scene, either by switching pre-placed
 * objects in autoContainer on or off or by cloning the chosen container prefab onto every anchor.
 * useAutoContainer decides which source Count, actual and SetDifference read. OnSet rebuilds
 * actualItems from the current choice. RemoteSet passes a paint or item choice made on another
 * controller to the same-named sub-containers of each shown item.
 */
using System;
using System.Collections.Generic;
using GamePlay.Items;
using UnityEngine;
using GamePlay.Customization.Containers;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class CCC_MonoPlayerItem<T> : CollectionCustomizationController<T> , IItemContainer where T : MonoPlayerItem
{
    public List<Transform> anchors;
    public bool LinkedAnchors;
    public C_MonoPlayerItem container;
    /// <summary>
    /// Objects already in the scene; in auto mode they are the items themselves and are only
    /// activated or deactivated.
    /// </summary>
    public List<T> autoContainer;
    /// <summary>
    /// Rebuilt on every OnSet: the one active auto item, or one instance per anchor in container
    /// mode.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public List<T> actualItems;
    public Vector3 linkedForward = Vector3.back;
    public Vector3 anchorOffset = Vector3.zero;
    public bool useAutoContainer = true;
    public override string controllerPreffName
    {
        get
        {
            return "CI" + name;
        }
    }

    public override int Count
    {
        get
        {
            return useAutoContainer ? autoContainer.Count : container.Count;
        }
    }

    /// <summary>
    /// In container mode the first spawned instance takes priority over the prefab, so code that
    /// reads actual after OnSet gets the live copy; before any OnSet it falls back to the prefab at
    /// preffId.
    /// </summary>
    public override T actual
    {
        get
        {
            if (useAutoContainer) { return autoContainer[preffId]; }
            else if (actualItems != null && actualItems.Count > 0)
            { return actualItems[0]; }
            
            return (T) container.items[preffId];
        }
    }

    /// <summary>
    /// With reordering in auto mode, the step follows orderInMenu rather than list position: if
    /// actual has orderInMenu 2 and difference is 1, the target is GetNormalized(3), and the item
    /// whose orderInMenu is 3 is chosen; if no item has it, FindIndex yields -1 and that value goes
    /// to Set.
    /// </summary>
    public override T SetDifference(int difference)
    {
        var index = 0;
        if (useAutoContainer && useReordering)
        {
            index = actual.orderInMenu + difference;
            index = GetNormalized(index);
            index = autoContainer.FindIndex(x => x.orderInMenu == index);
        }
        else
        {
            index = GetNormalized(preffId + difference);
        }
        return Set(index);
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnSet()
    {
        actualItems = new List<T>();
        if (useAutoContainer)
        {
            int i = 0;
            foreach (var sampleAutoContainer in autoContainer)
            {
                var active = preffId == i;


                // Null entries still advance i, so later items keep an index that matches preffId.
                if (sampleAutoContainer == null)
                {
                    Debug.LogWarning("item w tablicy autocontainer jest nullem");
                    i++;
                    continue;
                }

                // Auto items get a null creator and index 0, whereas the spawned copies below get
                // this controller and their anchor order.
                sampleAutoContainer.creator = null;
                sampleAutoContainer.SetupCreator(0);

                sampleAutoContainer.gameObject.SetActive(active);

                if (active)
                {
                    actualItems.Add(sampleAutoContainer);
                }

                i++;
            }
        }
        else
        {

            var j = 0;
            var prefab = (T)container.items[preffId];
            // The same prefab is cloned onto every anchor, and j numbers the copies in anchor
            // order.
            foreach (var anchor in anchors)
            {
                if (prefab != null)
                {
                    var actualInstantiate = (T)AttachableAnchor3d.ClearAndAttachToTransform(anchor, prefab);
                    actualInstantiate.creator = this;
                    actualInstantiate.SetupCreator(j);
                    actualInstantiate.gameObject.SetActive(true);
                    actualItems.Add(actualInstantiate);
                    j++;
                }
            }
        }

        // Only possessed items are written back; Save(null) reuses the last short path and does
        // nothing while a load is running.
        if (actual.possession)
        {
            Save(null);
        }
    }

    public override void RemoteSet(CustomizationController cc)
    {
        if (cc == null) { return; }

        // Types are compared exactly, so only these two concrete controller types are forwarded.
        if (cc.GetType() == typeof(CCC_Paint))
        {
            var paint = ((CCC_Paint)cc);
            paint.GroupingSet(paint.preffId);
            if (actualItems != null)
            {
                foreach (var actualItem in actualItems)
                {
                    foreach (var paintContainer in actualItem.paintContainers)
                    {
                        if (paintContainer.name == paint.name)
                        {
                            paintContainer.GroupingSet(paint.preffId);
                        }
                    }
                }
            }
        }
        else if (cc.GetType() == typeof (CCC_MonoPlayerItem))
        {
            var itemController = ((CCC_MonoPlayerItem)cc);
            itemController.GroupingSet(itemController.preffId);
            if (actualItems != null)
            {
                foreach (var actualItem in actualItems)
                {
                    foreach (var controlContainer in actualItem.controlContainers)
                    {
                        if (controlContainer.name == itemController.name)
                        {
                            controlContainer.GroupingSet(itemController.preffId);
                        }
                    }
                }   
            }
        }
    }
}
