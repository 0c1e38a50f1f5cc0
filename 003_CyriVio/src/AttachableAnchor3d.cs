using GamePlay.Items;
using UnityEngine;

/// <summary>
/// Places copies of part prefabs on anchor transforms.
/// </summary>
public static class AttachableAnchor3d
{
    /// <summary>
    /// Destroys whatever hangs on anchor, then puts a copy of item there at zero local position
    /// and rotation. The copy keeps the item's name, because items save under their names.
    /// </summary>
    public static MonoPlayerItem ClearAndAttachToTransform(Transform anchor, MonoPlayerItem item)
    {
        for (int i = anchor.childCount - 1; i >= 0; i--)
        {
            var child = anchor.GetChild(i);
            child.gameObject.SetActive(false);
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
        var copy = Object.Instantiate(item.gameObject).GetComponent<MonoPlayerItem>();
        copy.name = item.name;
        copy.transform.SetParent(anchor, false);
        copy.transform.localPosition = Vector3.zero;
        copy.transform.localRotation = Quaternion.identity;
        return copy;
    }
}
