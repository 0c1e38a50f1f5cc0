using UnityEngine;

/// <summary>
/// Hides a field from the inspector's normal mode.
/// </summary>
public class HideInNormalInspector : PropertyAttribute
{
}
