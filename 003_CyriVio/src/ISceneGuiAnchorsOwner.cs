using UnityEngine;

/// <summary>
/// Owns the anchors where the garage puts its buttons over the car.
/// </summary>
public interface ISceneGuiAnchorsOwner
{
    GameObject ownerGameObject { get; }
    void AddAnchor(SceneGuiAnchor anchor);
    void RemoveAnchor(SceneGuiAnchor anchor);
}
