/*
 * Holds public GUIPanel fields, fills them by matching child object names, and in Awake calls Init
 * on each assigned panel. Filling runs from OnValidate, from the Validate context menu, and on
 * enable outside play mode. A child's name is matched to a field by removing hyphens and passing
 * the result through TitleCaseString.
 */
using System;
using System.Reflection;
using UnityEngine;

public class GUIPanelsContainer : MonoBehaviour
{
    public bool refreshOnPlay = false;

    private void OnEnable()
    {
        if (!Application.isPlaying)
            FindPanels();
    }

    [ContextMenu("Validate")]
    public void OnValidate()
    {
        FindPanels();
    }

    public virtual void Awake()
{
        foreach (FieldInfo field in this.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
{
            if (field.FieldType == typeof (GUIPanel) && (GUIPanel) field.GetValue(this) != null)
{
                ((GUIPanel) field.GetValue(this)).Init();
}
}
}

    private void FindPanels()
    {
        // For a GUIManagerPanelsContainer with no Canvas among its parents, an error is logged and
        // no fields are filled.
        if (this is GUIManagerPanelsContainer)
        {
            Canvas canvas = gameObject.GetComponentInParent<Canvas>();
            if (canvas == null)
            {
                Debug.LogError("Couldn't find any UI Canvas");
                return;
            }
        }
        foreach (FieldInfo field in this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(GUIPanel))
            {
                // Only empty fields are filled unless refreshOnPlay is set. The first matching
                // direct child wins, and a field with no matching child keeps its value.
                if (((GUIPanel) field.GetValue(this) == null) || refreshOnPlay)
                {
                    foreach (Transform ch in transform)
                    {
                        string name = ch.name;
                        name = name.Replace("-", string.Empty);
                        name = TitleCaseString(name);
                        if (name == field.Name)
                        {
                            field.SetValue(this, ch.GetComponent<GUIPanel>());
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Capitalizes each space-separated word with the rest lowercased, fully lowercases the first
    /// word, and joins the words with no separator. Example: "Main Menu" gives "mainMenu", while
    /// "Main-Menu" loses its hyphen first and gives "mainmenu". Empty words are skipped.
    /// </summary>
    public static string TitleCaseString(string s)
    {
        if (s == null)
            return s;
        string[] words = s.Split(' ');
        for (int i = 0; i < words.Length; i++)
        {
            if (words[i].Length == 0)
                continue;
            char first = char.ToUpper(words[i][0]);
            if (i == 0)
                first = char.ToLower(first);
            string rest = string.Empty;
            if (words[i].Length > 1)
                rest = words[i].Substring(1).ToLower();
            words[i] = first + rest;
        }
        return string.Join(string.Empty, words);
    }
}
