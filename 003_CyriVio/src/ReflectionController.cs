/*
 * Mirrors one object: each enable destroys the previous copy and instantiates the original under
 * this transform, with x position and x scale negated. The Reset button reruns these steps.
 */
using UnityEngine;

public class ReflectionController : MonoBehaviour {
	public GameObject orginal;
	public GameObject copy;

	[AttributeButton("")]
	public void Reset()
	{
		OnEnable();
	}

	void Clear(bool immediate)
	{
		if (copy!=null)
		{
			if (immediate)
				DestroyImmediate(copy);
			else
				Destroy(copy);
		}
	}

	void Copy()
	{
		if (orginal == null) return;

		copy = Instantiate(orginal);
		copy.transform.parent=transform;
		copy.transform.localPosition =new Vector3(-orginal.transform.localPosition.x, orginal.transform.localPosition.y, orginal.transform.localPosition.z);
		copy.transform.localRotation = orginal.transform.localRotation;
		copy.transform.localScale = new Vector3(-orginal.transform.localScale.x, orginal.transform.localScale.y, orginal.transform.localScale.z);
	}

	void OnEnable()
	{
		// Outside play mode the copy is destroyed at once, since deferred Destroy is not allowed
		// in the editor.
		Clear(!Application.isPlaying);
		Copy();
	}
}
