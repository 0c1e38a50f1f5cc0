using UnityEngine;

/// <summary>
/// A panel of which the GUI holds one. Awake registers it, so hidden panels are still reachable.
/// </summary>
public class GUIPanelSingleton<T> : GUIPanel where T : GUIPanel
{
    static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
                _instance = (T)FindObjectOfType(typeof(T));
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    public override void Awake()
    {
        instance = this as T;
        base.Awake();
    }
}
