/*
 * Registers the component with an EditItemRoot found above it by AiTransformUtilities.HasParent
 * while it is enabled, and unregisters it on disable. On enable, when rimsController is set and
 * ShopManager reports any pack bought, every item in container is marked free.
 */
using GamePlay.Customization.Containers;
using GamePlay.Items;
using UnityEngine;

[HierarchyWindowExtension.Icon( "Assets/Editor Extensions/Hierarchy Window Extensions/Icons/controler.psd", typeof(CCC_MonoPlayerItem) )]
[ExecuteInEditMode]
public class CCC_MonoPlayerItem : CCC_MonoPlayerItem<MonoPlayerItem>, IItemContainer
{
    /// <summary>
    /// Read only in OnEnable, so a change takes effect at the next enable.
    /// </summary>
    public bool rimsController;

    protected override void OnEnable()
    {
        base.OnEnable();

        var p = AiTransformUtilities.HasParent<EditItemRoot>(transform);

        if (p != null)
        {
            p.RegistrCCC_MPI(this);
        }

        if (rimsController && ShopManager.any_pack_purchuased)
            foreach (MonoPlayerItem item in container.items)
                item.isFreeItem = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        var p = AiTransformUtilities.HasParent<EditItemRoot>(transform);

        if (p != null)
        {
            p.UnRegistrCCC_MPI(this);
        }
    }
}
