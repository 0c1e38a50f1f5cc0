using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves the ScrollRect's content (the item's parent) so that an item sits at the centre of the
/// scroll view, along the axes the ScrollRect scrolls.
/// </summary>
public class ScrollRectEnsureVisible : MonoBehaviour
{
	public void CenterOnItem(RectTransform item)
	{
		ScrollRect scroll = GetComponent<ScrollRect>();
		if (scroll == null || item == null || item.parent == null)
			return;
		Vector3 difference = transform.position - item.position;
		if (!scroll.horizontal) difference.x = 0;
		if (!scroll.vertical) difference.y = 0;
		difference.z = 0;
		item.parent.position += difference;
	}
}
