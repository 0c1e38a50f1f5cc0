/*
 * Keeps one instance of a component type across scene loads: Awake destroys the GameObject of any
 * copy that wakes after the first and marks the first persistent, and instance finds an existing T
 * in the scene or builds a new GameObject holding one.
 */
using UnityEngine;

public class IndependetSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    /// <summary>
    /// Static in a generic class, so each T has its own flag.
    /// </summary>
    public static bool created = false;

    void Awake()
    {
        if (created)
        {
            DestroyImmediate(gameObject);
            return;
        }

        created = true;
        DontDestroyOnLoad(this);
    }

    public static T instance
    {
        get
        {

            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
            }

            if (_instance == null)
            {
                var singletonObject = new GameObject("_instance");
                _instance = singletonObject.AddComponent<T>();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
}
