using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on each car and keeps the part and paint controllers active under it, which register
/// themselves while enabled, and the ones the garage is editing now.
/// </summary>
public class EditItemRoot : MonoBehaviour
{
    /// <summary>
    /// Part controllers (CCC_MonoPlayerItem, CCC_LicensePlate) in the order they were enabled.
    /// </summary>
    [System.NonSerialized]
    public List<CollectionCustomizationController> ccc_monoPlayerItemList = new List<CollectionCustomizationController>();
    [System.NonSerialized]
    public List<CCC_Paint> ccc_paintAllItemList = new List<CCC_Paint>();

    [System.NonSerialized]
    public CollectionCustomizationController currentEdited_MPI;
    [System.NonSerialized]
    public CCC_Paint currentEdited_MPP;

    public void RegistrCCC_MPI(CollectionCustomizationController controller)
    {
        if (!ccc_monoPlayerItemList.Contains(controller))
            ccc_monoPlayerItemList.Add(controller);
    }

    public void UnRegistrCCC_MPI(CollectionCustomizationController controller)
    {
        ccc_monoPlayerItemList.Remove(controller);
        if (currentEdited_MPI == controller)
            currentEdited_MPI = null;
    }

    public void RegistrCCC_MPP(CCC_Paint controller)
    {
        if (!ccc_paintAllItemList.Contains(controller))
            ccc_paintAllItemList.Add(controller);
    }

    public void UnRegistrCCC_MPP(CCC_Paint controller)
    {
        ccc_paintAllItemList.Remove(controller);
        if (currentEdited_MPP == controller)
            currentEdited_MPP = null;
    }

    /// <summary>
    /// Nothing is being edited afterwards, and destroyed controllers are dropped from the lists.
    /// </summary>
    public void Reset()
    {
        currentEdited_MPI = null;
        currentEdited_MPP = null;
        ccc_monoPlayerItemList.RemoveAll(c => c == null);
        ccc_paintAllItemList.RemoveAll(c => c == null);
    }
}
