using UnityEngine.EventSystems;
using UnityEngine;

/// <summary>
/// Passes press, drag and release from an option to its parent ScrollRectSnap, so touching an
/// option still scrolls and starts and ends snapping.
/// </summary>
public class ScrollRectSnapElement : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
{
    public ScrollRectSnap parent;

    public void OnBeginDrag(PointerEventData eventData)
    {
        parent.OnBeginDrag(eventData);
    }
    public void OnDrag(PointerEventData eventData)
    {
        parent.OnDrag(eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        parent.OnEndDrag(eventData);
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
