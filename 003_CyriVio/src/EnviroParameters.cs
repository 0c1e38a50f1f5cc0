/*
 * Serializable sun height, sun rotation and fog density values, with Inspector sliders limited by
 * Range.
 */
using System;
using UnityEngine;

[Serializable]
public class EnviroParameters
{
    [Range(0.00f, 0.9f)]
    public float sunHeight;

    [Range(0.00f, 1.00f)]
    public float sunYRotate;

    [Range(0.000f, 0.01f)]
    public float fogDensity =0.001f;
}
