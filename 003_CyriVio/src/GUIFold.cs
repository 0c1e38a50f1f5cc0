using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that folds a panel out and in. Unfolding one fold folds in the others of its group;
/// onFold gets true when the fold closes and false when it opens.
/// </summary>
public class GUIFold : MonoBehaviour
{
    static readonly List<GUIFold> folds = new List<GUIFold>();

    public int group;
    public Button button;
    public GUIPanel panel;
    public Action<bool> onFold;

    bool folded = true;

    void Awake()
    {
        folds.Add(this);
        if (button)
            button.onClick.AddListener(() => Fold(!folded, false));
    }

    void OnDestroy()
    {
        folds.Remove(this);
    }

    public void Fold(bool fold, bool instant)
    {
        if (!fold)
            foreach (GUIFold other in folds.ToArray())
                if (other != this && other.group == group && !other.folded)
                    other.Fold(true, instant);
        folded = fold;
        if (panel)
            panel.SetActive(!fold, instant);
        if (onFold != null)
            onFold(fold);
    }

    public static void GroupFoldIn(int group, bool instant)
    {
        foreach (GUIFold fold in folds.ToArray())
            if (fold.group == group && !fold.folded)
                fold.Fold(true, instant);
    }
}
