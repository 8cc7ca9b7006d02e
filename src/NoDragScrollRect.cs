/*
 * A ScrollRect whose drag handlers do nothing, so pointer drags don't move its content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NoDragScrollRect : ScrollRect
{
    public override void OnBeginDrag(PointerEventData eventData) { }
    public override void OnDrag(PointerEventData eventData) { }
    public override void OnEndDrag(PointerEventData eventData) { } 
}
