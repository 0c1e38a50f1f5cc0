using UnityEngine.EventSystems;
using UnityEngine;

/// <summary>
/// Passes press and release from an option to its parent ScrollRectSnap, so touching an option
/// still starts and ends snapping.
/// </summary>
public class ScrollRectSnapElement : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public ScrollRectSnap parent;

    public void OnDrag(PointerEventData eventData)
    {
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        parent.OnPointerDown(eventData);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        parent.OnPointerUp(eventData);
    }
}
