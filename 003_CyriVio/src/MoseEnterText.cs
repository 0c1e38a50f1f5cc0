/*
 * Logs a debug message when the mouse pointer enters this object's collider.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MoseEnterText : MonoBehaviour {
	public void OnMouseEnter ()
    {
        Debug.Log("OVER");
	}
	
}
