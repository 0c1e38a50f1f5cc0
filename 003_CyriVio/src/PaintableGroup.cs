/*
 * Serializable set of renderers painted with one texture, plus a runtime-only material cache.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PaintableGroup{
    [System.NonSerialized, HideInInspector] public Material materialCache;
    public Texture2D mainTexture;
    public List<MeshRenderer> paintableGfxs;
}
