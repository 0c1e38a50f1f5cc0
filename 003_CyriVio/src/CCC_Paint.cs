/*
 * Chooses a Paint from container by preffId, looked up through the sample set named by
 * uniqueSamplesId. It stores colour samples under keys built from that id, the container name and
 * the index. It registers with an EditItemRoot above it while enabled. Loading restores the sample
 * for every index, while saving stores only the current one.
 */
using System;
using GamePlay;
using GamePlay.Customization.Containers;
using UnityEngine;

[HierarchyWindowExtension.Icon( "Assets/Editor Extensions/Hierarchy Window Extensions/Icons/paint_controler.psd", typeof(CCC_Paint) )]
[ExecuteInEditMode]
public class CCC_Paint : CollectionCustomizationController<Paint>, IItemContainer
{
    public C_Paint container;
    public string uniqueSamplesId = "0";

    public override string controllerPreffName
    {
        get { return "CP" + name; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        var p = AiTransformUtilities.HasParent<EditItemRoot>( transform );

        if (p != null)
        {
            p.RegistrCCC_MPP(this);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        var p = AiTransformUtilities.HasParent<EditItemRoot>( transform );
        
        if (p != null)
        {
            p.UnRegistrCCC_MPP(this);
        }
    }

    /// <summary>
    /// Forwards a paint change to OnChange only when it concerns the paint currently selected.
    /// </summary>
    void InheritUpdate( Paint paint ) { if (paint == actual) { if (OnChange != null) { OnChange(paint); } } }

    public override Paint actual
    {
        get
        {
            return container.GetSampledPaint(uniqueSamplesId, preffId);
        }
    }

    public Paint GetItem( int index )
    {
        return container.GetSampledPaint( uniqueSamplesId , index );
    }

    /// <summary>
    /// Each selection is saved at once; Save itself skips this while a load is in progress.
    /// </summary>
    public override void OnSet()
    {
        Save(null);
    }

    public override int Count
    {
        get
        {
            return ( container == null ) ? 0 : container.Count;
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// With no container, the index is forced to 0 and an error is logged before the base Set runs.
    /// </summary>
    public override Paint Set( int id = -1 )
    {
        if (container == null)
        {
            id = 0;
            Debug.LogError("Container is null");
        }

        return base.Set(id);
    }

    public override void OnLoad(string path)
    {
        base.OnLoad(path);
        // Samples for every index are loaded before RepaintAll is called on the current paint; the
        // container's vinyl is then assigned with -1.
        LoadAllSamples();
        actual.RepaintAll();
        if (container != null)
        {
            container.AsignVinyl(-1);
        }
    }

    public void AsignVinyl(bool asign)
    {
        if (container != null)
        {
            container.AsignVinyl(asign ? 1 : 0);
        }
    }

    public bool HaveVinylAsigned()
    {
        if (container != null)
        {
            return container.asignedVinyl;
        }
        return false;
    }

    public override void OnSave(string path)
    {
        base.OnSave(path);
        SaveSample();
    }

    /// <summary>
    /// Keys look like colorsamp:0:Body_2 for uniqueSamplesId "0", container name Body and index 2;
    /// LoadSample and SaveSample use the same scheme for preffId only.
    /// </summary>
    public void LoadAllSamples()
    {
        for (int i = 0; i < Count; i++)
        {
            GetItem(i).LoadColorSample("colorsamp:" + uniqueSamplesId + ":" + container.containerName + "_" + i, true);
        }
    }

    public void LoadSample()
    {
        actual.LoadColorSample("colorsamp:" + uniqueSamplesId + ":" + container.containerName + "_" + preffId, false);
    }
    
    public void SaveSample()
    {
        actual.SaveColorSample("colorsamp:" + uniqueSamplesId + ":" + container.containerName + "_" + preffId);
    }

    public override void OnLoadRandom()
    {
        base.OnLoadRandom();
        // About three out of four random loads get a vinyl assigned.
        AsignVinyl(UnityEngine.Random.value < 0.75f);
    }
}
