/*
 * Loads and saves public fields of a type or object through Unity PlayerPrefs by reflection,
 * driven by an AutoPreff attribute on each field. Load and Save walk the type's public fields and
 * use the first AutoPreff on each. They build a key with GetPrefName and pass the value through
 * PrefsExtension.Get or Set. Get and Set pick a typed PlayerPrefs call from the runtime type of
 * the default or of the current value. Only int, float, string and bool are handled, and fields
 * whose attribute has the editor flag set are skipped outside the Unity editor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class PrefsExtension
{
    public static void SetBool(string path, bool value, bool editor = false)
    {
        // Editor prefs are written and read like the others; the getters ignore the flag too.
        // Bools are stored as the strings "t" and "f". On read, anything other than "t" counts
        // as false.
        PlayerPrefs.SetString(path, value ? "t" : "f");
    }
    public static bool GetBool(string path, bool defaultValue, bool editor = false)
    {
        return PlayerPrefs.GetString(path, defaultValue ? "t" : "f") == "t";
    }
    public static void SetInt(string path, int value, bool editor = false)
    {
        PlayerPrefs.SetInt(path, value);
    }
    public static int GetInt(string path, int defaultValue, bool editor = false)
    {
        return PlayerPrefs.GetInt(path, defaultValue);
    }
    public static void SetFloat(string path, float value, bool editor = false)
    {
        PlayerPrefs.SetFloat(path, value);
    }
    public static float GetFloat(string path, float defaultValue, bool editor = false)
    {
        return PlayerPrefs.GetFloat(path, defaultValue);
    }
    public static void SetString(string path, string value, bool editor = false)
    {
        PlayerPrefs.SetString(path, value);
    }
    public static string GetString(string path, string defaultValue, bool editor = false)
    {
        return PlayerPrefs.GetString(path, defaultValue);
    }
    /// <summary>
    /// The value's runtime type picks the setter. Types other than int, float, string and bool are
    /// skipped without storing anything. A null value is stored as an empty string.
    /// </summary>
    public static void Set(string path, object value, bool editor = false)
    {
        if (value == null)
        {
            value = string.Empty;
        }
        var type = value.GetType();
        if (type == typeof(int))
        {
            SetInt(path, (int)value, editor);
            return;
        }
        if (type == typeof(float))
        {
            SetFloat(path, (float)value, editor);
            return;
        }
        if (type == typeof(string))
        {
            SetString(path, (string)value, editor);
            return;
        }
        if (type == typeof(bool))
        {
            SetBool(path, (bool)value, editor);
            return;
        }
    }
    /// <summary>
    /// The default value's runtime type picks the getter, so the default must not be null: calling
    /// GetType on null throws. Any other type returns null without reading PlayerPrefs.
    /// </summary>
    public static object Get(string path, object defaultValue, bool editor = false)
    {
        var type = defaultValue.GetType();
        if (type == typeof(int))
        {
            return GetInt(path, (int)defaultValue, editor);
        }
        if (type == typeof(float))
        {
            return GetFloat(path, (float)defaultValue, editor);
        }
        if (type == typeof(string))
        {
            return GetString(path, (string)defaultValue, editor);
        }
        if (type == typeof(bool))
        {
            return GetBool(path, (bool)defaultValue, editor);
        }
        return null;
    }
}
/// <summary>
/// A field attribute whose default value also fixes the stored type.
/// </summary>
public class AutoPreff : PropertyAttribute
{
    /// <summary>
    /// When true, Load and Save log each key with the field value read or written.
    /// </summary>
    public static bool showDebug = false;

    public object defaultValue;
    public string prefName;
    /// <summary>
    /// Taken from the default value's runtime type, so constructing the attribute with a null
    /// default throws.
    /// </summary>
    public Type type;

    /// <summary>
    /// When true, Load and Save skip the field entirely unless running in the Unity editor.
    /// </summary>
    private bool editor;
    public AutoPreff(string preffName, object defaultValue, bool editor = true)
    {
        this.editor = editor;
        this.prefName = preffName;
        this.defaultValue = defaultValue;
        this.type = defaultValue.GetType();
    }

    public static Dictionary<Type, FieldInfo[]> dictionary = new Dictionary<Type, FieldInfo[]>();

    /// <summary>
    /// An explicit name always wins. Without one, an IPath target gives its path as prefix, so path
    /// "Menu" and field "volume" give "Menu.volume". Otherwise the type name is used, so type
    /// Settings gives "Settings.volume". A null target, as in static loads, always gets the
    /// type-name form.
    /// </summary>
    public static string GetPrefName(AutoPreff attr, object target, string fieldName, string typeName)
    {
        string prefName = attr.prefName;
        if (attr.prefName == null)
        {
            if (target != null && target is IPath)
            {
                prefName = (target as IPath).path + "." + fieldName;
            }
            else
            {
                prefName = typeName + "." + fieldName;
            }
        }
        return prefName;
    }

    /// <summary>
    /// A key with nothing saved yet yields the attribute's default, so a first Load fills each
    /// field with its default. A null target only works with static fields.
    /// </summary>
    public static void Load(Type type, object target = null)
    {
        var fields = type.GetFields();
        foreach (var field in fields)
        {
            var attrs = (AutoPreff[])field.GetCustomAttributes(typeof(AutoPreff), false);
            if (attrs.Length <= 0)
            {
                continue;
            }
            // Only the first AutoPreff on a field counts, so a second attribute is ignored.
            var attr = attrs[0];
            if (attr.editor == true && UnityEngine.Application.isEditor == false)
            {
                continue;
            }
            string prefName = GetPrefName(attr, target, field.Name, type.Name);

            field.SetValue(target, PrefsExtension.Get(prefName, attr.defaultValue, attr.editor));
            if (showDebug)
            {
                Debug.Log("loading pref: " + prefName + " : " + field.GetValue(target));
            }
        }
    }
    /// <summary>
    /// Uses the same key rule as Load, so a value saved here is found again by Load. The setter
    /// follows the field's current value type rather than the attribute's default type, and a null
    /// string field is stored as an empty string.
    /// </summary>
    public static void Save(Type type, object target = null)
    {
        var fields = type.GetFields();
        foreach (var field in fields)
        {
            var attrs = (AutoPreff[])field.GetCustomAttributes(typeof(AutoPreff), false);
            if (attrs.Length <= 0)
            {
                continue;
            }
            var attr = attrs[0];
            if (attr.editor == true && UnityEngine.Application.isEditor == false)
            {
                continue;
            }
            string prefName = GetPrefName(attr, target, field.Name, type.Name);

            if (showDebug)
            {
                Debug.Log("saving pref: " + prefName + " : " + field.GetValue(target));
            }
            PrefsExtension.Set(prefName, field.GetValue(target), attr.editor);
        }
    }
}
/// <summary>
/// Lets instances give their own key prefix, so several objects of one type keep separate prefs.
/// </summary>
public interface IPath
{
    string path { get; }
}
/// <summary>
/// The one-argument form leaves the name null, so the key is derived from the path or type name.
/// </summary>
public class AutoEditorPreff : AutoPreff
{
    public AutoEditorPreff(string preffName, object defaultValue) : base(preffName, defaultValue, true) { }
    public AutoEditorPreff(object defaultValue) : base(null, defaultValue, true) { }
}
/// <summary>
/// Same as the editor variant but with the flag off, so these fields also load and save in builds.
/// </summary>
public class AutoPlayerPreff : AutoPreff
{
    public AutoPlayerPreff(string preffName, object defaultValue) : base(preffName, defaultValue, false) { }
    public AutoPlayerPreff(object defaultValue) : base(null, defaultValue, false) { }
}
