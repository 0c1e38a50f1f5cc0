/*
 * While editMode is on, renders the attached camera into the cubemap every frame, in the editor as
 * well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderSkybox : MonoBehaviour {

	public bool editMode;
	public Cubemap cubemap;

	/// <summary>
	/// Looked up on each read; null when the object has no Camera, which Update checks.
	/// </summary>
	public Camera inCamera {get {return GetComponent<Camera>();}}

	void Update () {
		if (editMode && inCamera != null)
			inCamera.RenderToCubemap (cubemap);
	}
}
