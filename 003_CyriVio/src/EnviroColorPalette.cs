/*
 * An asset grouping gradients for ambient, front and rear fog, light, and front and rear bloom
 * colours, plus a skybox material.
 */
using UnityEngine;

public class EnviroColorPalette :ScriptableObject 
{
    [Space(10)]
    public Gradient ambientColor;
    public Gradient frontFogColor;
    public Gradient rearFogColor;

    public Gradient lightColour;

    public Gradient bloomFrontColour;
    public Gradient bloomRearColour;

    public Material skybox;
}
