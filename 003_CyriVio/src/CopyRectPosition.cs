/*
 * Holds two RectTransform references, xTarget and yTarget, in an edit-mode component with no
 * behaviour of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CopyRectPosition : MonoBehaviour 
{
	public RectTransform xTarget;
	public RectTransform yTarget;
}
