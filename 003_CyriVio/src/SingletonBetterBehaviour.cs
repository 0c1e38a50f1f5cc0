using UnityEngine;

/// <summary>
/// A scene singleton that is optional: instance is the active T of the scene, or null when the scene
/// has none.
/// </summary>
public class SingletonBetterBehaviour<T> : SingletonBehaviour<T> where T : MonoBehaviour
{
}
