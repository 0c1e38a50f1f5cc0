/*
 * Handles paint colour customisation and vinyl assignment for car paints.
 * PaintCustomizationProperties holds three HSV offset colours seeded from a material's "_Ambient",
 * "_CandyColor" and "_Refl" and writes them to materials or a property block. Paint clones its
 * original material once per ambient-occlusion texture, caches the clones and repaints them when
 * the colours are dirty. C_Paint keeps a list of paints plus per-id copies of that list in
 * uniqueTabs. Its AsignVinyl puts a vinyl texture on the cached material of every paint for each
 * aoTex of the chosen vinyl.
 */
using UnityEngine;
using System.Collections.Generic;
using GamePlay;
using System;

#region CL
[Serializable]
public class PaintCustomizationProperties
{
    public HSVOffsetProperty ambientColor;
    public HSVOffsetProperty candyColor;
    public HSVOffsetProperty reflectionColor;

    public Material orginalMaterial;

    MaterialPropertyBlock m_materialPropertyBlock;

    /// <summary>
    /// True when any of the three colours has changed since ReleaseDirt last cleared the flags.
    /// </summary>
    public bool dirty
    {
        get
        {
            return ambientColor.dirty || candyColor.dirty || reflectionColor.dirty;
        }
    }

    /// <summary>
    /// The block is created on first use, and the current colours are written into it on every
    /// read, so callers always get up-to-date values.
    /// </summary>
    public MaterialPropertyBlock materialPropertyBlock
    {
        get
        {
            if(m_materialPropertyBlock==null)
            {
                m_materialPropertyBlock = new MaterialPropertyBlock();

                m_materialPropertyBlock.SetColor("_Ambient", ambientColor.currentColor);
                m_materialPropertyBlock.SetColor("_CandyColor", candyColor.currentColor);
                m_materialPropertyBlock.SetColor("_Refl", reflectionColor.currentColor);

            }
            else
            {
                m_materialPropertyBlock.SetColor("_Ambient", ambientColor.currentColor);
                m_materialPropertyBlock.SetColor("_CandyColor", candyColor.currentColor);
                m_materialPropertyBlock.SetColor("_Refl", reflectionColor.currentColor);
            }

            return m_materialPropertyBlock;


        }
    }

    /// <summary>
    /// Each colour starts from the material's current value of the matching shader property, so the
    /// material must be non-null.
    /// </summary>
    public PaintCustomizationProperties(Material orginalMaterial)
    {
        this.orginalMaterial = orginalMaterial;

        ambientColor = new HSVOffsetProperty(orginalMaterial.GetColor("_Ambient"));
        candyColor = new HSVOffsetProperty(orginalMaterial.GetColor("_CandyColor"));
        reflectionColor = new HSVOffsetProperty(orginalMaterial.GetColor("_Refl"));



    }

    /// <summary>
    /// Each colour uses its own key: path + "_ac", "_cc" or "_rf".
    /// </summary>
    public void Load(string path)
    {
        ambientColor.Load(path + "_ac");
        candyColor.Load(path + "_cc");
        reflectionColor.Load(path + "_rf");

    }

    public void Save(string path)
    {
        ambientColor.Save(path + "_ac");
        candyColor.Save(path + "_cc");
        reflectionColor.Save(path + "_rf");

    }

    public void Reset()
    {
        ambientColor.Reset();
        candyColor.Reset();
        reflectionColor.Reset();
    }


    public void Repaint(Material targetMaterial)
    {
        targetMaterial.SetColor("_Ambient", ambientColor.currentColor);
        targetMaterial.SetColor("_CandyColor", candyColor.currentColor);
        targetMaterial.SetColor("_Refl", reflectionColor.currentColor);
    }

    /// <summary>
    /// Called after the colours have been pushed to all cached materials, so the next RepaintAll
    /// skips unchanged colours.
    /// </summary>
    public void ReleaseDirt()
    {
        ambientColor.dirty = false;
        candyColor.dirty = false;
        reflectionColor.dirty = false;

    }


}
[Serializable]
public class Paint : ILoadSavePath, ILoadSaveRandom, IPlayerItem, IPossesion
{
    /// <summary>
    /// Not serialized, so after deserialization the colours are rebuilt lazily from orginalMaterial
    /// by the getter below.
    /// </summary>
    [NonSerialized]
    private PaintCustomizationProperties m_paintCustomization;

    public int price = 0;
    public bool autoTexturing = false;
    public Material orginalMaterial;

    /// <summary>
    /// One cloned material per ambient-occlusion texture, filled by GetTexturedMaterial.
    /// </summary>
    [NonSerialized]
    Dictionary<Texture2D, Material> materialsCache;

    public PaintCustomizationProperties paintCustomization
    {
        get
        {
            if (m_paintCustomization == null)
            {
                m_paintCustomization = new PaintCustomizationProperties(orginalMaterial);
            }

            return m_paintCustomization;

        }


    }

    /// <summary>
    /// Copies only the material reference; the copy starts with its own empty cache, fresh colours,
    /// price 0 and autoTexturing false.
    /// </summary>
    public Paint(Paint paint)
    {
        this.orginalMaterial = paint.orginalMaterial;
    }

    public int orderInMenu
    {
        get
        {
            return 0;

        }

    }

    /// <summary>
    /// Every paint reports itself as free, and assignments to it are ignored.
    /// </summary>
    public bool isFreeItem
    {
        get
        {
            return true;
        }

        set
        {
        }
    }

    /// <summary>
    /// Returns a new list of the cache keys, empty if no textured material has been made yet.
    /// </summary>
    public List<Texture2D> allAoTextures
    {
        get
        {
            List<Texture2D> targetList = new List<Texture2D>();

            if (materialsCache != null)
            {
                foreach (var item in materialsCache.Keys)
                {
                    targetList.Add(item);


                }
            }

            return targetList;
        }
    }

    public Action OnLoaded;
    public Action OnSaved;
    
    LoadState _loadState = LoadState.NULL;

    

    /// <summary>
    /// In play mode a texture's clone is reused. A new clone gets the current colours before it is
    /// cached, and outside play mode it replaces the cached one.
    /// </summary>
    public Material GetTexturedMaterial(Texture2D texture)
    {
        if (materialsCache == null)
        {
            materialsCache = new Dictionary<Texture2D, Material>();
        }

        if (Application.isPlaying && materialsCache.ContainsKey(texture))
        {
            return materialsCache[texture];
        }

        var material = new Material(orginalMaterial);
        material.SetTexture("_MainTex", texture);
        paintCustomization.Repaint(material);



        // Assigning through the indexer overwrites an earlier entry for the same texture instead
        // of throwing.
        materialsCache[texture] = material;


        return material;

      
    }

    

    public void Reset()
    {
        paintCustomization.Reset();
        RepaintAll();

    }

    public void RepaintAll()
    {
        // Nothing happens unless a colour is dirty and at least one material is cached; with no
        // cache the dirty flags stay set.
        if (paintCustomization.dirty && materialsCache != null)
        {
            foreach (var item in materialsCache.Values)
            {
                // The backing field is safe to use here because the paintCustomization getter in
                // the condition has already created it.
                m_paintCustomization.Repaint(item);

            }
            paintCustomization.ReleaseDirt();
        }
    }

    public LoadState loadState
    {
        get
        {
            return _loadState;

        }
        set
        {
            _loadState = value;
        }
    }

    public void Load(string path)
    {

    }

    public void Save(string path = null)
    {


    }

    string lastPath;

    /// <summary>
    /// A non-null path is remembered in lastPath; a null path falls back to the last remembered
    /// one, and if there is none it only logs.
    /// </summary>
    void CachePath(string path)
    {
        if (path == null)
        {
            path = lastPath;

            if (path == null)
            {
                Debug.Log("NULL");
                return;
            }
        }
        else
        {
            lastPath = path;
        }
    }

    /// <summary>
    /// loadState is LOADING while the colours are read; skipRepaint lets a caller load several
    /// samples and repaint once afterwards.
    /// </summary>
    public void LoadColorSample(string path ,bool skipRepaint = false)
    {
        loadState = LoadState.LOADING;

        CachePath(path);
        paintCustomization.Load(lastPath + "_pcustom");

        if (!skipRepaint)
        {
            RepaintAll();
        }


        loadState = LoadState.LOADED;
    }

    public void SaveColorSample(string path)
    {
        CachePath(path);
        paintCustomization.Save(lastPath + "_pcustom");
    }

    public void LoadRandom()
    {

    }

    public bool possession
    {
        get
        {
            return true;
        }
    }

    
    public void Get()
    {

    }

    public bool Buy()
    {
        return false;
    }
}
[Serializable]
public class VinylPair
{
    public Texture2D aoTex;
    public Texture2D vinylTex;
}
[Serializable]
public class Vinyl : IPlayerItem
{
    public int orderInMenu
    {
        get
        {
            return 0;
        }

    }

    public List<VinylPair> pairs_tex_vinyl = new List<VinylPair>();

    public bool isEmpty
    {
        get
        {
            // Only the first pair is checked: the vinyl counts as empty if the list is null or
            // empty, or if its first pair or that pair's aoTex is null.
            return pairs_tex_vinyl == null || pairs_tex_vinyl.Count == 0 || pairs_tex_vinyl[0] == null || pairs_tex_vinyl[0].aoTex == null;
        }
    }
}
[Serializable]
public class C_Vinyl : CPoor_PlayerItem<Vinyl>
{

}
#endregion

public class C_Paint : C_PlayerItem<Paint>
{
    public bool asignedVinyl = false;
    public string containerName = "c_cpp:noname";

    public C_Vinyl vinyls = new C_Vinyl();

    /// <summary>
    /// Maps a unique id to its own copies of items, so those paints can be coloured independently
    /// of the shared ones.
    /// </summary>
    Dictionary<string, List<Paint>>uniqueTabs = new Dictionary<string, List<Paint>>();

    /// <summary>
    /// An id of -1 means the id stored under containerName + ":vinyl" in PlayerPrefs, with 1 as the
    /// default when nothing is stored.
    /// </summary>
    public void AsignVinyl(int vinylId = -1)
    {
        if (vinylId == -1)
        {
            vinylId = PlayerPrefs.GetInt(containerName + ":vinyl", 1);
        }

        // Textures are applied only when the id is a valid index into vinyls.items; older vinyl
        // textures are cleared first.
        if (vinyls != null && vinyls.items != null && vinyls.items.Count > vinylId)
        {
            ReleaseVinyll();

            var targetList = new List<Paint>();
            targetList.AddRange(items);
            
            foreach (var paintlist in uniqueTabs.Values)
            {
                targetList.AddRange(paintlist);
            }

            foreach (var paint in targetList)
            {

                foreach (var pair in vinyls.items[vinylId].pairs_tex_vinyl)
                {
                    // GetTexturedMaterial creates the clone if it is missing, so assigning a vinyl
                    // also fills each paint's cache for every aoTex in the vinyl.
                    paint.GetTexturedMaterial(pair.aoTex).SetTexture("_VinylTex", pair.vinylTex);
                }

            }
        }

        // The id is stored and asignedVinyl updated even when it was out of range; any id other
        // than 0 counts as assigned.
        PlayerPrefs.SetInt(containerName + ":vinyl", vinylId);
        asignedVinyl = vinylId != 0;
            
      
        
    }

    /// <summary>
    /// Clears the vinyl texture on every cached material of the paints in items and of the copied
    /// paints in uniqueTabs.
    /// </summary>
    public void ReleaseVinyll()
    {
        foreach (var paint in items)
        {
            foreach (var tex in paint.allAoTextures)
            {
                paint.GetTexturedMaterial(tex).SetTexture("_VinylTex", null);
            }
        }

        foreach (var paintlist in uniqueTabs.Values)
        {
            foreach (var paint in paintlist)
            {
                foreach (var tex in paint.allAoTextures)
                {
                    paint.GetTexturedMaterial(tex).SetTexture("_VinylTex", null);
                }
            }

        }
    }

    /// <summary>
    /// Id "0" returns the shared paint itself. Any other id gets a copy of the whole items list,
    /// made on its first request and reused afterwards. An id outside the list throws.
    /// </summary>
    public Paint GetSampledPaint(string uniqueId,int id)
    {
        if (uniqueId == "0")
        {
            return items[id];
        }

        if (uniqueTabs.ContainsKey(uniqueId))
        {
            return uniqueTabs[uniqueId][id];
        }

        var targetList = new List<Paint>();

        foreach (var paint in items)
        {
      
            targetList.Add(new Paint(paint));
        }



        uniqueTabs.Add(uniqueId, targetList);

        return uniqueTabs[uniqueId][id];


    }
}
