/*
 * Moves a UI object with the pointer while dragged. The static ObjectBeingDragged is set at drag
 * start, cleared at drag end, and tweened toward the mouse on each drag event, so it trails the
 * pointer by 0.25 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    // Static Fields and Properties
    public static GameObject ObjectBeingDragged { get; set; }

    // Fields
    private Vector3 startPosition;

    // IBeginDragHandler Implementation
    public void OnBeginDrag(PointerEventData eventData)
    {
        ObjectBeingDragged = gameObject;
    }

    // IDragHandler Implementation
    public void OnDrag(PointerEventData eventData)
    {
        ObjectBeingDragged.transform.DOMove(Input.mousePosition, 0.25f);
    }

    // IEndDragHandler Implementation
    public void OnEndDrag(PointerEventData eventData)
    {
        ObjectBeingDragged = null;
    }
}
