/*
 * ScriptableObject asset holding the textures and GUI styles used to draw a mini button.
 */
using UnityEngine;

using System.Xml.Serialization;

public class AiStyles : ScriptableObject
{
	static AiStyles __instance;

	#region Minibutton3Default
	public Texture2D miniButton;
	public Texture2D miniButtonDown;
	public GUIStyle miniButtonStyle;
	public GUIStyle orginalMiniButton;
	#endregion
}
