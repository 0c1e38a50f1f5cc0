/*
 * A named float stored as a fraction from 0 to 1 of its min..max range. Every assignment to
 * uniformValue clamps the fraction and saves it under path + "." + name through
 * LoadSaveController. Load reads the same key, using the current fraction as the default, and
 * LoadRandom replaces the fraction only when randomization is allowed.
 */
using System;
using UnityEngine;

[Serializable]
public class ScalableParametr : ILoadSavePath, ILoadSaveRandom
{

    public ScalableParametr(string name, float min, float max, float uniformValue = 0.5f, string path = "")
    {
        this.name = name;
        this.path = path;
        this.min = min;
        this.max = max;
        _uniform = Mathf.Clamp01(uniformValue);
    }

    public string path;
    public string name;
    public float min;
    public float max = -1;

    public bool allowRandomization;

    [HideInInspector]
    public float _uniform;

    public float uniformValue { get { return _uniform; }
        set {
            _uniform = Mathf.Clamp01(value);
            Save(path);
        } }

    /// <summary>
    /// E.g. min 10, max 30 and a fraction of 0.25 give 15.
    /// </summary>
    public float value { get { return min + uniformValue * (max - min);
        } }

    public void ChangeValue(int val)
    {
        // Shifts the value by val units: in the range 10..30 at 15, +5 gives (20 - 10) / 20 = 0.5.
        uniformValue = (value + val - min) / (max - min);
    }
    /// <summary>
    /// Only the bounds change; the fraction stays, so value moves to the same relative point of the
    /// new range. Nothing is saved.
    /// </summary>
    public void ChangeRange(MinMaxProperty range)
    {
        min = range.min;
        max = range.max;
    }

    public void ChangeRange(MinMaxRange range)
    {
        min = range.rangeStart;
        max = range.rangeEnd;
    }

    public Action OnLoad;

    LoadState _loadState;
    public LoadState loadState
    {
        get
        {
            return _loadState;
        }
        set
        {
            _loadState = value;
        }
    }

    public void Load(string path)
    {
        loadState = LoadState.LOADING;
        if (path == null)
            path = string.Empty;
        this.path = path;
        // Goes through the setter, so the loaded or default fraction is clamped and written back
        // at once.
        uniformValue = GamePlay.LoadSaveController.GetFloat(path + "." + name, uniformValue);
        loadState = LoadState.LOADED;
    }

    public void LoadRandom()
    {
        loadState = LoadState.LOADING;
        if (allowRandomization)
        {
            // The setter saves the random fraction under the current path.
            uniformValue = UnityEngine.Random.value;
        }
        loadState = LoadState.LOADED;
    }

    public void Save(string path)
    {
        if (path == null)
            path = string.Empty;
        GamePlay.LoadSaveController.SetFloat(path + "." + name, uniformValue);
    }
}
