/*
 * ScriptableObject asset holding an icon texture, a shader and an additive flag, plus a
 * shader-type enum.
 */
using UnityEngine;

[System.Serializable]
public class GUIIcon : ScriptableObject
{
  public Texture2D icon;
  public Shader shader;
  public bool additive;

  public enum GUIIcon_ShaderType
  {
    ADDITIVE,
    MULTIPLY,
    DIFFUSE,
    ALPHA,
    SHADER,
    NOLIGHT,
  }
}
