using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where the player's setup is read and written: PlayerPrefs, or an in-memory target that takes
/// a copy of a setup without touching the player's prefs. Static is the PlayerPrefs front.
/// </summary>
public class SourcePreff
{
    public static readonly SourcePreff Static = new SourcePreff();

    readonly Dictionary<string, object> values = new Dictionary<string, object>();

    /// <summary>
    /// A given target takes the write; otherwise it goes to PlayerPrefs unless writeToPreffs is
    /// false.
    /// </summary>
    void Set(string path, object value, bool writeToPreffs, SourcePreff target)
    {
        if (target != null)
            target.values[path] = value;
        else if (writeToPreffs)
            PrefsExtension.Set(path, value);
    }

    static T Get<T>(string path, T defaultValue, SourcePreff target)
    {
        object value;
        return target.values.TryGetValue(path, out value) && value is T ? (T)value : defaultValue;
    }

    public void SetInt(string path, int value, bool writeToPreffs = true, SourcePreff target = null) { Set(path, value, writeToPreffs, target); }
    public void SetFloat(string path, float value, bool writeToPreffs = true, SourcePreff target = null) { Set(path, value, writeToPreffs, target); }
    public void SetString(string path, string value, bool writeToPreffs = true, SourcePreff target = null) { Set(path, value ?? string.Empty, writeToPreffs, target); }
    public void SetBool(string path, bool value, bool writeToPreffs = true, SourcePreff target = null) { Set(path, value, writeToPreffs, target); }

    /// <summary>
    /// Ownership is kept as a bool under the item's own path.
    /// </summary>
    public void SetPossesion(string path, bool value, bool writeToPreffs = true, SourcePreff target = null) { SetBool(path, value, writeToPreffs, target); }

    public int GetInt(string path, int defaultValue, SourcePreff target = null)
    {
        return target != null ? Get(path, defaultValue, target) : PlayerPrefs.GetInt(path, defaultValue);
    }

    public float GetFloat(string path, float defaultValue, SourcePreff target = null)
    {
        return target != null ? Get(path, defaultValue, target) : PlayerPrefs.GetFloat(path, defaultValue);
    }

    public string GetString(string path, string defaultValue, SourcePreff target = null)
    {
        return target != null ? Get(path, defaultValue, target) : PlayerPrefs.GetString(path, defaultValue);
    }

    public bool GetBool(string path, bool defaultValue = false, SourcePreff target = null)
    {
        return target != null ? Get(path, defaultValue, target) : PrefsExtension.GetBool(path, defaultValue);
    }

    public bool GetPossesion(string path, bool defaultValue, SourcePreff target = null) { return GetBool(path, defaultValue, target); }
}
