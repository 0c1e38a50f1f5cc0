/*
 * Base for components that save and load their state under a key path. Load and Save append "."
 * and controllerPreffName to a short path and pass the result to the subclass's OnLoad or OnSave.
 * loadState marks each load, so any save triggered during the load is dropped. OnLoaded and
 * OnSaved fire afterwards.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

public abstract class CustomizationController : MonoBehaviour , ILoadSavePath , ILoadSaveRandom , IPreffName
{
    public int instanceId;

    [NonSerialized]
    public bool constantOrderCalculateFromSibling;
    public Action OnLoaded;
    public Action OnSaved;
    LoadState _loadState;
    public bool isMain
    {
        get
        {
            return instanceId == 0;
        }
    }
    
    public LoadState loadState  { get { return _loadState; } set { _loadState = value; } }

    [NonSerialized]
    public string lastUsedFullPath;
    [NonSerialized]
    public string lastUsedShortPath;

    public string debugWords = " ";

    /// <summary>
    /// A null path reuses the last short path; for example, "slot1" with controllerPreffName
    /// "CPBody" gives "slot1.CPBody".
    /// </summary>
    public void Load(string path)
    {
        loadState = LoadState.LOADING;
        if (path == null)
        {
            path = lastUsedShortPath;
        }

        path = lastUsedShortPath = (path == null) ? lastUsedShortPath : path;
        lastUsedFullPath = path + "." + controllerPreffName;

        OnLoad(lastUsedFullPath);
        loadState = LoadState.LOADED;
        if (OnLoaded != null)
        {
            OnLoaded();
        }
    }

    public void Save(string path)
    {
        path = lastUsedShortPath = (path == null) ? lastUsedShortPath : path;
        lastUsedFullPath = path + "." + controllerPreffName;
        // The path is stored even when the save is then skipped during LOADING or RELOADING.
        if (loadState == LoadState.LOADING || loadState == LoadState.RELOADING) { return; }
        OnSave(lastUsedFullPath);
        if (OnSaved != null) { OnSaved();}
    }

    public void LoadRandom()
    {
        loadState = LoadState.LOADING;
        OnLoadRandom();
        loadState = LoadState.LOADED;
        if (OnLoaded != null) { OnLoaded(); }
    }

    public abstract string controllerPreffName { get; }

    public abstract void OnLoad(string path);

    public abstract void OnSave(string path);

    public abstract void OnLoadRandom();

    protected virtual void Update()
    {
        
    }

    protected virtual void OnEnable()
    {

    }

    protected virtual void OnDisable()
    {

    }

    public abstract void RemoteSet(CustomizationController cc);

    /// <summary>
    /// CCC_MonoPlayerItem sets this to null for auto items and to itself for the copies it spawns.
    /// </summary>
    [NonSerialized]
    public CustomizationController creator;

    public virtual void ClearDelegates()
    {
        
    }
}
