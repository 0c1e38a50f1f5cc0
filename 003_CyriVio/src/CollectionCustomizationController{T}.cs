/*
 * Selects one item from a list by the index preffId and keeps the item and its saved data in step.
 * Set normalises the index. If a creator is assigned, Set hands the change to that creator;
 * otherwise it runs OnSet, loads the item from lastUsedFullPath, saves to lastUsedShortPath if the
 * item is owned and raises OnChange. ListNavigate turns default, next, previous and random
 * requests into these calls. OnSave and OnLoad persist the index through LoadSaveController, along
 * with the item's own data at the same path.
 */
using UnityEngine;
using System;
using GamePlay;

public abstract class CollectionCustomizationController<T> : CollectionCustomizationController, IListNavigate where T : IPlayerItem, ILoadSaveRandom, IPossesion
{
    [HideInInspector]
    public abstract T actual { get; }

    public Action<T> OnChange;
    public Action<T> OnBuy;

    public override bool actualItemPossesion
    {
        get
        {
            return actual.possession;
        }
    }

    public override object actualObject
    {
        get { return actual; }
    }

    public override void ClearDelegates()
    {
        base.ClearDelegates();
        OnChange = null;
        OnBuy = null;
    }

    /// <summary>
    /// Returns whether the item selected afterwards is owned, so the caller can tell if it must be
    /// bought.
    /// </summary>
    public override bool ListNavigate(ListNavigateAction navigateAction)
    {

        switch (navigateAction)
        {
            case ListNavigateAction.DEFAULT:
                Set(defaultId);

                break;
            case ListNavigateAction.NEXT:

                SetDifference(1);
                break;
            case ListNavigateAction.PREVIOUS:
                SetDifference(-1);
                break;
            case ListNavigateAction.RANDOM:

                LoadRandom();

                break;
        }

        return actual.possession;
    }

    /// <summary>
    /// GetNormalized is applied to preffId + difference before Set, for example 3 + 1 becomes
    /// GetNormalized(4).
    /// </summary>
    public virtual T SetDifference(int difference)
    {
        return Set(GetNormalized(preffId + difference));
    }

    public virtual T GroupingSetDifference(int differnece)
    {
        return GroupingSet(preffId + differnece);
    }

    protected virtual void SaveActual(string path)
    {
        if (path == null)
        {
            Debug.LogError("PATH IS NULL");
        }
        else
        {
            actual.Save(path);

        }
    }

    protected virtual void LoadActual(string path)
    {
        if (path == null)
        {
            Debug.LogError("PATH IS NULL");
        }
        else
        {
            actual.Load(path);

        }
    }

    /// <summary>
    /// An id of -1 goes through ListNavigate(DEFAULT), which calls Set(defaultId).
    /// </summary>
    public virtual T Set(int id = -1)
    {

        if (id == -1)
        {
            ListNavigate(ListNavigateAction.DEFAULT);
            return actual;
        }
        preffId = GetNormalized(id);

        // When a creator is assigned, the selection returns here without OnSet, loading, saving or
        // OnChange.
        if (creator != null)
        {
            creator.RemoteSet(this);
            return actual;
        }
        OnSet();

        // The raw id, not the normalised one, is compared, and the default item is marked free
        // before its data is loaded.
        if (id == defaultId)
        {
            actual.isFreeItem = true;
        }


        LoadActual(lastUsedFullPath);

        if (actual.possession)
        {
            if (lastUsedShortPath != null)
            {
                Save(lastUsedShortPath);
            }
            else
            {
                Debug.LogError("WTF " + name + " " + loadState);
            }


        }




        if (OnChange != null)
        {

            OnChange(actual);
        }


        return actual;

    }

    /// <summary>
    /// Unlike Set, this never defers to creator, marks the item free before OnSet and saves without
    /// checking lastUsedShortPath.
    /// </summary>
    public virtual T GroupingSet(int id = -1)
    {
        if (id == -1)
        {
            return Set(defaultId);
        }

        preffId = GetNormalized(id);

        var item = actual;

        if (id == defaultId)
        {
            item.isFreeItem = true;
        }

        OnSet();

        LoadActual(lastUsedFullPath);

        if (item.possession)
        {
            Save(lastUsedShortPath);
        }


        if (OnChange != null)
        {
            OnChange(item);
        }



        return item;

    }

    /// <summary>
    /// Only logs the type of the remote controller; no state is changed.
    /// </summary>
    public override void RemoteSet(CustomizationController cc)
    {
        if (cc.GetType() == typeof(CCC_Paint))
        {
            Debug.Log("REMOTE PAINT");
        }
        else if (cc.GetType() == typeof(CCC_MonoPlayerItem))
        {
            Debug.Log("REMOTE MONO ITEM");
        }


    }

    /// <summary>
    /// The stored index defaults to 0; if the item it selects is not owned, the selection falls
    /// back to the default item.
    /// </summary>
    public override void OnLoad(string fullPath)
    {
        preffId = LoadSaveController.GetInt(fullPath, 0);
        Set(preffId);

        if (!actual.possession)
        {
            ListNavigate(ListNavigateAction.DEFAULT);
        }



    }

    public override void OnLoadRandom()
    {
        // Unity's integer Random.Range excludes the maximum, so the index lies in 0 to Count - 1.
        preffId = UnityEngine.Random.Range(0, Count);
        Set(preffId).LoadRandom();
    }

    public override void OnSave(string fullPath)
    {
        LoadSaveController.SetInt(fullPath, preffId);

        SaveActual(fullPath);
    }
}
