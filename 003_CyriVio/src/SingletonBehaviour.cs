using UnityEngine;

/// <summary>
/// A scene singleton: instance is whatever was assigned, else the first active T in the scene.
/// The lookup only finds, never creates, so T may be abstract.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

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
}
