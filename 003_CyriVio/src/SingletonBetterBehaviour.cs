using UnityEngine;

/// <summary>
/// A scene singleton that is optional: instance is the active T of the scene, or null when the scene
/// has none, and it is forgotten when its object is destroyed.
/// </summary>
public class SingletonBetterBehaviour<T> : MonoBehaviour where T : MonoBehaviour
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
	}
}
