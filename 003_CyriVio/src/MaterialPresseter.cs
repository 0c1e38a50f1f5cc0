/*
 * Data holders: MaterialProperties groups named colour, float, cubemap and texture values, and the
 * MaterialPresseter asset holds a list of them, a base set and an output material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MaterialProperties
{
    public Dictionary<string, Color> colors;
    public Dictionary<string, float> floats;
    public Dictionary<string, Cubemap> cubemaps;
    public Dictionary<string, Texture> textures;
}

public class MaterialPresseter : ScriptableObject
{
    public List<MaterialProperties> materials;

    public MaterialProperties baseMaterialProperty;

    public UnityEngine.Material outMaterial;

    [ContextMenu("make")]
    void Make()
    {

    }
}
