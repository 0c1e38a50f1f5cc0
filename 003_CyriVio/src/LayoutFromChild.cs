/*
 * Copies the first child's RectTransform width into this object's LayoutElement preferred width
 * every frame, also in edit mode; a child must exist when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(LayoutElement))]
public class LayoutFromChild : MonoBehaviour
{
	LayoutElement layoutElement;
	RectTransform childTransform;

	void OnEnable()
	{
		layoutElement = GetComponent<LayoutElement>();
		childTransform = transform.GetChild(0).GetComponent<RectTransform>();
	}

	void Update()
	{
		layoutElement.preferredWidth = childTransform.sizeDelta.x;
	}

}
