using UnityEngine;

/// <summary>
/// A material and texture pair, the key of PoorPaintableMesh's shared material cache. Two keys are
/// equal when both references are the same.
/// </summary>
public struct MaterialTextureCombine
{
    public Material orginalMaterial;
    public Texture texture;

    public override bool Equals(object obj)
    {
        if (!(obj is MaterialTextureCombine))
            return false;
        var other = (MaterialTextureCombine)obj;
        return ReferenceEquals(orginalMaterial, other.orginalMaterial) && ReferenceEquals(texture, other.texture);
    }

    public override int GetHashCode()
    {
        return (ReferenceEquals(orginalMaterial, null) ? 0 : orginalMaterial.GetHashCode()) * 31 + (ReferenceEquals(texture, null) ? 0 : texture.GetHashCode());
    }
}
